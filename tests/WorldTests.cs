/*
 * Drives a maze scene through Run and checks the world's behaviour. It covers the player P picking
 * up and throwing emitters, the bots in Scenes.bots walking, warning, chasing and killing, pausing
 * from the Escape menu, and the private checkWarn rules reached by reflection. Bots are moved
 * directly to chosen distances from the player before single runs.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Game;

public class WorldTests
{
	[Fact]
	public void WalkingIntoAnEmitterPicksItUpAndTheRightButtonThrowsOne()
	{
		Start(1);
		// A clearing's emitter can sit on the centre one.
		var centre = Engine.Objects.Where(o => o.name == "emmiter_prf(Clone)" && Maze.instance.Vector3ToMaze(o.transform.position) == (20, 20)).ToList();
		// Walking W first picks nothing up, then S is held until the first pickup, capped at 80
		// runs.
		Run("40 W");
		Assert.Equal(0, P.emmiters);
		for (int i = 0; i < 80 && P.emmiters == 0; i++) Run("1 S");
		Assert.Equal(centre.Count, P.emmiters);
		Assert.Equal("EmmiterPickUp", Find("TempAudio").GetComponent<AudioSource>().clip.name);
		// Picked-up emitters are destroyed, so Unity's null check on them is false.
		Assert.All(centre, e => Assert.False(e));
		Run("1 Mouse1");
		Assert.Equal(centre.Count - 1, P.emmiters);
		// The thrown emitter is the newest clone. It starts above 1 and settles between 0.05 and
		// 0.2.
		var thrown = Engine.Objects.Last(o => o.name == "emmiter_prf(Clone)");
		Assert.True(thrown.transform.position.y > 1);
		Run("60");
		Assert.InRange(thrown.transform.position.y, 0.05f, 0.2f);
	}

	[Fact]
	public void BotsWalkToOpenCellsThenWarnChaseAndKill()
	{
		Start(1);
		var maze = Maze.instance;
		Assert.True(Count("error_prf(Clone)") >= 4);
		// Every walking bot's path ends on an open maze cell.
		foreach (var walker in Scenes.bots.Where(b => b.state == BotState.Walk))
		{
			var (x, y) = maze.Vector3ToMaze(walker.nav.path.corners.Last());
			Assert.True(maze.maze[x, y]);
		}
		var bot = Scenes.bots[0];
		Vector3 start = bot.transform.position;
		Run("10");
		Assert.NotEqual(start, bot.transform.position);

		// An emitter half a unit beside a bot is gone after one run.
		var emmiter = Object.Instantiate(Scenes.emmiter);
		emmiter.transform.position = Scenes.bots[1].transform.position + new Vector3(0.5f, 0.1f, 0);
		Run("1");
		Assert.False(emmiter);

		// At distance 8 the bot warns at speed 1, and at distance 4 it turns to Danger at speed 2
		// with its lock and sound on.
		bot.transform.position = new Vector3(0, 0, 8);
		Run("1");
		Assert.Equal((BotState.Warn, 1f), (bot.state, bot.nav.speed));
		// The centre emitter, found after the player, is the target that it heads to.
		Assert.IsType<Emmiter>(bot.warnTarget);
		Assert.Equal(bot.warnTarget.transform.position, bot.nav.path.corners.Last());
		bot.transform.position = new Vector3(0, 0, 4);
		Run("1");
		Assert.Equal((BotState.Danger, 2f), (bot.state, bot.nav.speed));
		Assert.True(bot.dangerLock && bot.s_danger.isPlaying);
		for (int i = 0; i < 200 && P.isAlive; i++) Run("1");
		Assert.False(P.isAlive);
		Assert.Equal(GameStates.Cutscene, Stats.instance.gameState);
	}

	[Fact]
	public void PauseFreezesTheBotsAndResumeSetsThemGoingAgain()
	{
		Start(1);
		var bot = Scenes.bots[0];
		Run("5", "1 Escape");
		Vector3 position = bot.transform.position;
		// Pausing disables navigation, lidar emission and sound, makes the body kinematic and
		// stops the animation.
		Assert.False(bot.nav.enabled || bot.lidar_ps.emission.enabled || bot.lidar_sound.enabled);
		Assert.True(bot.rb.isKinematic);
		Assert.Equal(0f, bot.animator.speed);
		float lockT = bot.stateLockT;
		Run("5");
		// While paused, neither the position nor stateLockT advances.
		Assert.Equal((position, lockT), (bot.transform.position, bot.stateLockT));
		Run("6", "click Resume", "5");
		Assert.True(bot.nav.enabled && bot.nav.hasPath && bot.lidar_ps.emission.enabled);
		Assert.NotEqual(position, bot.transform.position);
	}

	[Fact]
	public void WarnKeepsTheStrongerTargetAndDangerLocksAndNoGroundFallsBackToIdle()
	{
		Start(1);
		var bot = Scenes.bots[0];
		// checkWarn is private, so it is invoked by reflection with the candidate target.
		bool Warn(BotTarget target) => (bool)typeof(Bot).GetMethod("checkWarn", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bot, new object[] { target });
		bot.transform.position = new Vector3(0, 0, 8);
		bot.warnTarget = Object.Instantiate(Scenes.emmiter).GetComponent<Emmiter>();
		bot.warnTarget.triggerPower = 5;
		// The player is rejected against the power-5 emitter until its own power is raised to 5,
		// so an equal power is enough.
		Assert.False(Warn(P));
		P.triggerPower = 5;
		Assert.True(Warn(P));
		bot.dangerLock = true;
		Assert.False(Warn(P));
		bot.dangerLock = false;
		// At distance 30 the player is refused.
		bot.transform.position = new Vector3(0, 0, 30);
		Assert.False(Warn(P));
		// With an empty ground mask, a request for Walk ends in Idle at speed 0.
		bot.maskGround = 0;
		bot.ChangeState(BotState.Walk);
		Assert.Equal((BotState.Idle, 0f), (bot.state, bot.nav.speed));
	}
}
