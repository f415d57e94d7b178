/*
 * Checks the shared helpers on global, SoundManager, Inputs, Data and Stats through the driver
 * imported from Game. Start loads a scene, Run advances it with scripted keys or mouse moves, and
 * Find, Count, Log and Engine.Objects read what is left afterwards. Every test but the
 * random-helper one calls Start before touching global.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class SharedTests
{
	[Fact]
	public void PlaySoundUsesATemporarySourceAndFallsBackToTheErrorClip()
	{
		Start(0);
		var walk = global.GetSound("Entity/Sounds/Walk");
		// A single clip plays on a temporary "TempAudio" object at the given position, and that
		// object is expected to be gone after the following run.
		Assert.True(SoundManager.PlaySound(walk, Vector3.one));
		var temp = Find("TempAudio").GetComponent<AudioSource>();
		Assert.Equal((walk, true, Vector3.one), (temp.clip, temp.isPlaying, temp.transform.position));
		Run("26");
		Assert.Null(Find("TempAudio"));
		// A null clip returns false but still plays the buffered "error" clip through a one-shot
		// source.
		Assert.False(SoundManager.PlaySound((AudioClip)null, Vector3.zero));
		Assert.Equal(SoundManager.SoundsBuffer["error"].clip, Find("One shot audio").GetComponent<AudioSource>().clip);
		// Empty and null lists both return false, while a one-element list plays that element.
		Assert.False(SoundManager.PlaySound(new List<AudioClip>(), Vector3.zero) || SoundManager.PlaySound((List<AudioClip>)null, Vector3.zero));
		Assert.True(SoundManager.PlaySound(new List<AudioClip> { walk }, Vector3.zero));
		var source = new GameObject("source").AddComponent<AudioSource>();
		// ChangeSound sets the clip and volume on an existing source and starts it, without
		// creating a temporary object.
		SoundManager.ChangeSound(source, new AudioClipData(walk, 0.3f));
		Assert.Equal((walk, 0.3f, true), (source.clip, source.volume, source.isPlaying));
	}

	[Fact]
	public void GettersLoadCacheAndFallBackWithTheWarningOfTheirKind()
	{
		Start(0);
		string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Test");
		Directory.CreateDirectory(dir);
		File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "error.png"), Path.Combine(dir, "image.png"), true);
		// GetImageRaw loads the copied file without adding it to ImageBuffer, whereas GetImage
		// caches it under the same key and returns the cached instance.
		Assert.NotNull(global.GetImageRaw("Test/image"));
		Assert.False(Data.ImageBuffer.ContainsKey("Test/image"));
		Assert.Same(global.GetImage("Test/image"), Data.ImageBuffer["Test/image"]);
		// Missing keys resolve to the buffered "error" image and the "error" sound clip.
		Assert.Same(Data.ImageBuffer["error"], global.GetImage("Test/none"));
		Assert.Same(SoundManager.SoundsBuffer["error"].clip, global.GetSound("Test/none"));
		(global.debugMaterial, global.debugSounds, global.debugAI, global.debugLoad) = (true, false, false, true);
		try
		{
			Assert.Null(global.GetMaterial("Test/none"));
			Assert.Null(global.GetMaterialRaw("Test/none"));
			global.WarningLoad("x");
			global.ErrorLoad("x");
		}
		finally { (global.debugMaterial, global.debugAI) = (false, true); }
		string log = Log.ToString();
		// Each of the two material lookups is expected to write one warning line, which makes the
		// count exactly 2.
		Assert.Equal(2, log.Split('\n').Count(l => l.Contains("Warning (Material): Test/none")));
		Assert.Contains("Warning (Load): x", log);
		Assert.Contains("Error (Load): x !", log);
		Assert.DoesNotContain("Warning (Sound)", log);
	}

	[Fact]
	public void InputsMapKeyGroupsCancelOppositesAndKeepFlagsUntilThePhysicsStep()
	{
		Start(0);
		// A and D cancel on the horizontal axis while W is kept, so WASD is (0, 1), and RightShift
		// counts as Shift.
		Run("1 A D W RightShift");
		Assert.Equal(new Vector2(0, 1), Inputs.WASD);
		Assert.True(Inputs.Actions[InputsEnum.Shift.ToString()].pressed);
		Run("1 Space");
		Assert.True(Inputs.Actions[InputsEnum.Jump.ToString()].pressedDown);
		// A run with no keys clears Jump's pressedDown and Shift's pressed, and sets Jump's
		// pressedUp.
		Run("1");
		Assert.False(Inputs.Actions[InputsEnum.Jump.ToString()].pressedDown || Inputs.Actions[InputsEnum.Shift.ToString()].pressed);
		Assert.True(Inputs.Actions[InputsEnum.Jump.ToString()].pressedUp);
		// The scroll delta is set directly and reset after one run, and Wheel keeps the -1 it
		// read.
		Input.mouseScrollDelta = new Vector2(0, -1);
		Run("1");
		Input.mouseScrollDelta = Vector2.zero;
		Assert.Equal(-1, Inputs.Wheel);
		Run("mouse 3 -2", "1");
		Assert.Equal(new Vector2(3, -2), Inputs.Mouse);
	}

	[Fact]
	public void RandomHelpersStayInTheirRanges()
	{
		// R(n) stays in 0..n-1, R(a, b) in a..b-1 and Rq(n) in -n..n, while the float helpers stay
		// below 1, 100 and ±99.01.
		for (int i = 0; i < 300; i++)
		{
			Assert.InRange(global.R(3), 0, 2);
			Assert.InRange(global.R(2, 5), 2, 4);
			Assert.InRange(global.Rq(3), -3, 3);
			Assert.InRange(global.R(), 0f, 0.99f);
			Assert.InRange(global.R100(), 0f, 99f);
			Assert.InRange(global.R100p(), -99.01f, 99.01f);
		}
		// Zero or negative odds never hit, and 100 or more always do.
		Assert.False(global.B(0) || global.Chance(0) || global.Chance(0f) || global.Chance(-5));
		Assert.True(global.B(100) && global.Chance(100) && global.Chance(100f) && global.Chance(500));
		Assert.Contains(true, Enumerable.Range(0, 100).Select(_ => global.B()));
		Assert.Contains(false, Enumerable.Range(0, 100).Select(_ => global.B()));
		Assert.Equal((0f, 2f), (global.Saturate(-1), global.Saturate(2)));
		var color = global.ColorDeselect(new Color(0.5f, 0.5f, 0.5f, 1));
		Assert.Equal(0.55f, color.g, 4);
		Assert.Equal(0.9f, color.a, 4);
	}

	[Fact]
	public void DebugShapesGridAndOverlapBoxes()
	{
		Start(0);
		global.DebugSphere(Vector3.one, 0.3f, 0.1f);
		global.DebugSphere(new GameObject("at").transform);
		global.DebugCube(new GameObject("cube") { transform = { localScale = 2 * Vector3.one } }.transform);
		var physic = global.DebugSpherePhysic(new Vector3(0, 0, 50));
		Run("1");
		// After one run there are three spheres: the timed one, the one at the transform and the
		// physic one. Only the physic one carries a collider.
		Assert.Equal(3, Count("Sphere"));
		Assert.Single(Engine.Objects, o => o.GetComponent<Collider>() && o.name == "Sphere");
		// DebugCube makes its own "Cube" with unit scale and no BoxCollider, even though the
		// transform passed in is scaled by 2.
		Assert.False(Find("Cube").GetComponent<BoxCollider>());
		Assert.Equal(Vector3.one, Find("Cube").transform.localScale);
		Run("5");
		Assert.Equal(2, Count("Sphere"));
		var box = GameObject.CreatePrimitive(PrimitiveType.Cube).GetComponent<BoxCollider>();
		box.transform.position = new Vector3(0, 0, 50);
		// The box sits on the physic sphere, so DebugOverlapBox logs that sphere's name.
		global.DebugOverlapBox(box);
		Assert.Contains("[Log] Sphere", Log.ToString());
		global.DebugGrid3D(new Vector3(0, 0, 100));
		// The grid has 21 points per axis centred on the given point. Index 0 is at centre -5 and
		// index 20 at centre +5, which gives a step of 10/20 = 0.5.
		Assert.Equal(new Vector3(-5, -5, 95), global.Grid3Dgo[0, 0, 0].transform.position);
		Assert.Equal(new Vector3(5, 5, 105), global.Grid3Dgo[20, 20, 20].transform.position);
		box.transform.position = new Vector3(0, 0, 100);
		global.DebugOverlapBoxRecolor(box);
		Assert.True(physic.GetComponent<SphereCollider>());
	}

	[Fact]
	public void SceneHelpersMeasureTurnAndRelayer()
	{
		Start(1);
		// Straight up at (0,0,3) gives 0, and a point far off the scene at (500,0,500) gives -1.
		Assert.Equal(0f, global.AngleUpNormalUnderGo(new Vector3(0, 0, 3)));
		Assert.Equal(-1f, global.AngleUpNormalUnderGo(new Vector3(500, 0, 500)));
		Assert.False(global.RayScreen());
		Run("mouse 0 -100", "2");
		Assert.True(global.RayScreen());
		var mark = new GameObject("mark");
		var mesh = new GameObject("mesh");
		mesh.transform.parent = mark.transform;
		mesh.transform.localScale = new Vector3(1, 3, 1);
		mesh.AddComponent<Renderer>();
		// With a child renderer scaled 3 high, isLookAtEntity returns half that height, (0, 1.5,
		// 0).
		Assert.Equal(new Vector3(0, 1.5f, 0), global.isLookAtEntity(mark));
		mark.transform.position = new Vector3(0, 0, 5);
		// Facing away from the origin from (0,0,5) gives yaw 0, and facing away from (10,0,5)
		// gives 270.
		global.LookAway(mark.transform, Vector3.zero);
		Assert.Equal(0f, mark.transform.eulerAngles.y, 3);
		global.LookAway(mark.transform, new GameObject("east") { transform = { position = new Vector3(10, 0, 5) } }.transform);
		Assert.Equal(270f, mark.transform.eulerAngles.y, 3);
		global.SetLayer(mark, 5);
		Assert.Equal(5, mesh.layer);
		bool called = false;
		// Four runs fall short of the 0.1 s delay, and two more are enough for the action to run.
		Stats.instance.Invoke(() => called = true, 0.1f);
		Run("4");
		Assert.False(called);
		Run("2");
		Assert.True(called);
	}
}
