/*
 * Checks the maze generator and the maze scene. The generator test walks the grid directly, while
 * the scene tests start scene 1 through Game.Start and inspect the clones that were spawned, the
 * cell and position conversions, random destinations and the fade-in.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class MazeTests
{
	[Fact]
	public void GeneratorMakesAPerfectMazeOverTheOddCells()
	{
		// In the returned grid, true marks an open cell, and the whole border row and column must
		// stay closed.
		bool[,] maze = new MazeGenerator().GenerateMaze(41, 41, false);
		for (int i = 0; i < 41; i++)
			Assert.False(maze[i, 0] || maze[i, 40] || maze[0, i] || maze[40, i]);
		// Depth-first walk over the odd cells (x and y both odd, 20 values each from 1 to 39),
		// stepping two cells at a time through an open cell between them. It counts each step that
		// reaches a new cell.
		var reached = new HashSet<(int, int)> { (1, 1) };
		var todo = new Stack<(int, int)>(reached);
		int openings = 0;
		while (todo.Count > 0)
		{
			var (x, y) = todo.Pop();
			foreach (var (dx, dy) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
				if (maze[x + dx, y + dy] && reached.Add((x + 2 * dx, y + 2 * dy)))
				{
					openings++;
					todo.Push((x + 2 * dx, y + 2 * dy));
				}
		}
		// A perfect maze is a spanning tree: all 400 odd cells are reached with exactly 399
		// openings. The sum below counts every open in-between cell (x + y odd), so any loop would
		// push it above 399.
		Assert.Equal(20 * 20, reached.Count);
		Assert.Equal(20 * 20 - 1, openings);
		Assert.Equal(20 * 20 - 1, Enumerable.Range(1, 39).Sum(x => Enumerable.Range(1, 39).Count(y => (x + y) % 2 == 1 && maze[x, y])));
	}

	[Fact]
	public void MazeSpawnsItsPiecesAndTheSceneBuildsTheNavMesh()
	{
		Game.Start(1);
		bool[,] maze = Maze.instance.maze;
		int open = maze.Cast<bool>().Count(c => c);
		Assert.Equal((41, 41), (maze.GetLength(0), maze.GetLength(1)));
		// Each closed cell becomes one of the two wall prefabs.
		Assert.Equal(41 * 41 - open, Game.Count("wall_prf(Clone)") + Game.Count("wall1_prf(Clone)"));
		Assert.InRange(Game.Count("seal_prf(Clone)"), open / 2, open);
		Assert.InRange(Game.Count("emmiter_prf(Clone)"), 3, 5);
		for (int x = 18; x <= 22; x++)
			for (int y = 18; y <= 22; y++)
				Assert.True(maze[x, y]);
		var exits = Engine.Objects.Where(o => o.name == "finish_prf(Clone)").Select(o => Maze.instance.Vector3ToMaze(o.transform.position)).ToList();
		Assert.Equal(4, exits.Count);
		// Each exit has exactly one coordinate on the border (0 or 40), so corners are excluded.
		Assert.All(exits, e => Assert.True(maze[e.Item1, e.Item2] && e.Item1 % 40 == 0 != (e.Item2 % 40 == 0)));
		Assert.True(NavMesh.SamplePosition(Vector3.zero, out _, 1, NavMesh.AllAreas));
	}

	[Fact]
	public void CellsAndPositionsConvertBothWaysAndDestinationsAreOpen()
	{
		Game.Start(1);
		var maze = Maze.instance;
		Assert.Equal(Vector3.zero, maze.MazeToVector3(20, 20));
		Assert.Equal((23, 5), maze.Vector3ToMaze(maze.MazeToVector3(23, 5)));
		// An offset of 0.9 on x and z, at height 3, still maps back to the same cell.
		Assert.Equal((23, 5), maze.Vector3ToMaze(maze.MazeToVector3(23, 5) + new Vector3(0.9f, 3, -0.9f)));
		// GetDestination may return null, so it is sampled 50 times and the nulls are dropped.
		var targets = Enumerable.Range(0, 50).Select(_ => maze.GetDestination(maze.MazeToVector3(1, 1))).Where(t => t != null).ToList();
		Assert.NotEmpty(targets);
		Assert.All(targets, t => { var (x, y) = maze.Vector3ToMaze(t.Value); Assert.True(maze.maze[x, y]); });
	}

	[Fact]
	public void SceneFaderFadesInAndBringsTheVolumeUp()
	{
		Game.Start(1);
		var fade = Game.Find("Fader").GetComponent<SceneFader>().fade;
		Assert.True(fade.color.a > 0.9f && AudioListener.volume < 0.1f);
		Game.Run("24");
		Assert.InRange(fade.color.a, 0.45f, 0.55f);
		Assert.InRange(AudioListener.volume, 0.2f, 0.3f);
		Game.Run("30");
		Assert.False(fade.gameObject.activeSelf);
		Assert.Equal(Data.globalVolume, AudioListener.volume);
	}
}
