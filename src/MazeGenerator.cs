using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Carves a perfect maze: every cell with both indices odd is open, neighbouring odd cells are joined
/// by openings that reach all of them without a loop, and the outer border stays closed. True is an
/// open cell.
/// </summary>
public class MazeGenerator
{
	public bool[,] GenerateMaze(int width, int height, bool doDebug)
	{
		bool[,] maze = new bool[width, height];

		//Carve
		var stack = new Stack<(int, int)>();
		maze[1, 1] = true;
		stack.Push((1, 1));
		while (stack.Count > 0)
		{
			var (x, y) = stack.Peek();
			var next = new List<(int, int)>();
			foreach (var (dx, dy) in new[] { (2, 0), (-2, 0), (0, 2), (0, -2) })
			{
				if (0 < x + dx && x + dx < width - 1 && 0 < y + dy && y + dy < height - 1 && !maze[x + dx, y + dy])
					next.Add((x + dx, y + dy));
			}
			if (next.Count == 0)
			{
				stack.Pop();
				continue;
			}
			var (nx, ny) = next[@global.R(next.Count)];
			maze[(x + nx) / 2, (y + ny) / 2] = true;
			maze[nx, ny] = true;
			stack.Push((nx, ny));
		}

		//Debug
		if (doDebug)
		{
			var rows = new StringBuilder();
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
					rows.Append(maze[x, y] ? ' ' : '#');
				rows.AppendLine();
			}
			Debug.Log(rows.ToString());
		}

		return maze;
	}
}
