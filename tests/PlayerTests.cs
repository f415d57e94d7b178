/*
 * Plays scene 1 through script lines, in which numbers are step counts and the words after them
 * are held keys. It checks movement, jump timing, crouching under a roof, mouse look and the hand
 * animator, body animation, footsteps, lidar, death, reaching an exit, pausing, the pause and exit
 * menus, and the HUD fading out.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class PlayerTests
{
	[Fact]
	public void WalksSprintsCrouchesAndJumps()
	{
		Start(1);
		// The first 10 steps let the player settle on the ground before W is held.
		Run("10", "10 W");
		Assert.True(C.isGrounded);
		Assert.InRange(C.rb.linearVelocity.z, 2.5f, 3.5f);
		Assert.True(P.transform.position.z > 0.3f);
		Run("10 W LeftShift");
		Assert.True(C.isSprinting && C.rb.linearVelocity.z > 3.6f);
		Run("20", "5 C");
		Assert.True(C.isCrouching);
		// Crouching scales the body to 0.4 in height. Two steps after C is released, the player
		// stands again.
		Assert.Equal(0.4f, C.body.transform.localScale.y);
		Run("2");
		Assert.False(C.isCrouching);
		Run("1 Space", "5");
		Assert.True(P.transform.position.y > 0.1f);
	}

	[Fact]
	public void JumpNeedsRealGroundAfterItsCooldownAndCoyoteTimeKeepsTheGroundAWhile()
	{
		Start(1);
		P.transform.position = new Vector3(3, 0, 0);
		Run("10");
		// Resetting jumpedT puts the jump back in its cooldown, so the Space that follows gives no
		// upward velocity.
		C.jumpedT = 0;
		Run("1 Space", "1");
		Assert.Equal(0f, C.rb.linearVelocity.y, 3);
		Run("5", "1 Space", "3");
		float up = C.rb.linearVelocity.y;
		// Three steps into the jump the body is off the real ground, but coyote time still reports
		// it as grounded.
		Assert.True(up > 2 && !C.isGroundedReal && C.isGrounded);
		Run("1 Space", "1");
		// A second Space during coyote time adds no lift, because jumping needs real ground. Ten
		// steps later the coyote time has run out.
		Assert.True(C.rb.linearVelocity.y < up);
		Run("10");
		Assert.False(C.isGrounded);
	}

	[Fact]
	public void CrouchingIsKeptWhileTheStandCastIsBlocked()
	{
		Start(1);
		Run("10", "5 C");
		// A box on the ground layer 1.3 above the crouched player blocks the stand cast.
		// DestroyImmediate removes it before the next step, so the player can stand.
		var roof = new GameObject("roof") { layer = Scenes.GroundLayer };
		roof.transform.position = P.transform.position + new Vector3(0, 1.3f, 0);
		roof.AddComponent<BoxCollider>();
		Run("5");
		Assert.True(C.isCrouching && !C.canStand);
		Object.DestroyImmediate(roof);
		Run("2");
		Assert.False(C.isCrouching);
	}

	[Fact]
	public void MouseTurnsTheViewByTheSensitivityAndTheCameraFollowsTheHead()
	{
		Start(1);
		var cam = PlayerCamera.instance;
		Run("mouse 10 0 3", "5");
		Assert.Equal(30f, cam.rot.y, 3);
		Assert.Equal(30f, P.transform.eulerAngles.y, 1);
		Run("mouse 0 -100", "2");
		// Pitch is clamped: a large downward move stops at 85 and a large upward move at -80.
		Assert.Equal(85f, cam.rot.x);
		Run("mouse 0 500", "2");
		Assert.Equal(-80f, cam.rot.x);
		Run("10 W");
		Assert.True(cam.animatorInHandContainer.GetBool("Walk"));
		Run("5 W LeftShift");
		// The hand animator runs at 1.5 times speed while sprinting and stops walking when the
		// keys are released.
		Assert.Equal(1.5f, cam.animatorInHandContainer.speed);
		Run("10");
		Assert.False(cam.animatorInHandContainer.GetBool("Walk"));
		// The camera stays within 0.1 of the body's head.
		Assert.True(Vector3.Distance(cam.transform.position, P.transform.Find("body").Find("head").position) < 0.1f);
	}

	[Fact]
	public void BodyCrossFadesBetweenIdleAndWalkAndRunsFasterWithShift()
	{
		Start(1);
		Run("5 W");
		Assert.Equal("Walk", P.animator.stateName);
		Run("5 LeftShift");
		// Shift held without W returns the body to Idle, but it keeps the 1.5 speed.
		Assert.Equal(("Idle", 1.5f), (P.animator.stateName, P.animator.speed));
	}

	[Fact]
	public void FootstepsPlayWalkOrRunAndPauseWhenStill()
	{
		Start(1);
		Run("5 W");
		Assert.Equal(("Walk", true), (P.as_footsteps.clip.name, P.as_footsteps.isPlaying));
		Run("5 W LeftShift");
		Assert.Equal(("Run", true), (P.as_footsteps.clip.name, P.as_footsteps.isPlaying));
		Run("3");
		Assert.False(P.as_footsteps.isPlaying);
	}

	[Fact]
	public void LidarRunsWhileTheLeftButtonIsHeldAndStopsOnPause()
	{
		Start(1);
		Run("3 Mouse0");
		Assert.True(P.lidar_ps.emission.enabled && P.lidar_sound.enabled);
		Run("1");
		Assert.False(P.lidar_ps.emission.enabled || P.lidar_sound.enabled);
		// Pressing Escape while Mouse0 is still held stops the lidar, as releasing the button
		// does.
		Run("3 Mouse0", "1 Mouse0 Escape");
		Assert.False(P.lidar_ps.emission.enabled || P.lidar_sound.enabled);
	}

	[Fact]
	public void DeathSlowsTheAnimationShowsTheEndPanelAndDropsTheCamera()
	{
		Start(1);
		// R kills the player and starts the death cutscene. Its sound is played from a TempAudio
		// child of the camera.
		Run("5 W", "1 R");
		Assert.Equal(GameStates.Cutscene, Stats.instance.gameState);
		Assert.Equal("Death", PlayerCamera.instance.transform.Find("TempAudio").GetComponent<AudioSource>().clip.name);
		Run("10");
		Assert.InRange(P.animator.speed, 0.1f, 0.9f);
		// Steps one at a time, at most 30, until the end panel shows. Then the camera must be a
		// loose physics body and the player must have lost its own body and collider.
		for (int i = 0; i < 30 && !Scenes.end.activeSelf; i++) Run("1");
		Assert.Equal(0f, P.animator.speed);
		Assert.True(PlayerCamera.instance.GetComponent<BoxCollider>());
		Assert.Equal(1f, PlayerCamera.instance.GetComponent<Rigidbody>().angularDamping);
		Assert.False(P.GetComponent<Rigidbody>() || P.transform.Find("body").Find("collider").GetComponent<Collider>());
		Assert.True(AudioListener.pause && Cursor.visible && !P.as_footsteps.isPlaying);
	}

	[Fact]
	public void ReachingAnExitFadesToWhiteAndFinishes()
	{
		Start(1);
		// Placing the player on an exit finishes the game on the next step and fades the end panel
		// toward white (red 0.8).
		P.transform.position = Engine.Objects.First(o => o.name == "finish_prf(Clone)").transform.position;
		Run("1");
		Assert.Equal(GameStates.Finish, Stats.instance.gameState);
		var image = Scenes.end.GetComponent<Image>();
		Run("24");
		Assert.True(Scenes.end.activeSelf);
		Assert.InRange(image.color.a, 0.45f, 0.55f);
		Assert.Equal(0.8f, image.color.r, 3);
		Assert.InRange(AudioListener.volume, 0.2f, 0.3f);
		Run("30");
		Assert.True(image.color.a >= 1 && AudioListener.pause && Cursor.visible);
		Assert.Equal(CursorLockMode.None, Cursor.lockState);
	}

	[Fact]
	public void EscapePausesEverythingAndAgainAfterTheCooldownResumes()
	{
		Start(1);
		var main = StatsMain.instance;
		var ambient = Find("Ambient").GetComponent<AudioSource>();
		Run("10 W", "1 Escape");
		// Position and velocity are captured while paused. An Escape five steps later is still in
		// cooldown and changes nothing; the next one resumes, and the velocity from before the
		// pause returns unchanged.
		Vector3 position = P.transform.position, velocity = C.rb.linearVelocity;
		Assert.Equal(GameStates.Paused, main.gameState);
		Assert.True(main.darkOverlay_P.activeSelf && Scenes.pause.activeSelf && main.v_worldBlur.activeSelf && Cursor.visible);
		Assert.Equal(CursorLockMode.None, Cursor.lockState);
		Assert.False(ambient.isPlaying || main.reverb.activeSelf);
		Assert.Equal(0f, PlayerCamera.instance.animatorInHandContainer.speed);
		Run("5", "1 Escape");
		Assert.Equal(GameStates.Paused, main.gameState);
		Assert.Equal(position, P.transform.position);
		Run("5", "1 Escape");
		Assert.Equal(GameStates.Playing, main.gameState);
		Assert.False(Scenes.pause.activeSelf || main.darkOverlay_P.activeSelf || main.v_worldBlur.activeSelf || C.rb.isKinematic);
		Assert.True(ambient.isPlaying && main.reverb.activeSelf);
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		Assert.Equal(velocity, C.rb.linearVelocity);
	}

	[Fact]
	public void ResumeWaitsForTheCooldownAndEscapeClosesTheTopLayerFirst()
	{
		Start(1);
		// Resume clicked right after pausing is ignored during the cooldown.
		Run("1 Escape", "click Resume");
		Assert.Equal(GameStates.Paused, Stats.instance.gameState);
		// Escape closes the settings panel opened over the pause menu, leaving only the pause
		// layer.
		Run("click Settings", "11", "1 Escape");
		Assert.False(Scenes.settings.gameObject.activeSelf);
		Assert.Equal(new UILayer[] { UIPauseController.instance }, UILayer.instance.layers);
		Run("11", "click Resume");
		Assert.Equal(GameStates.Playing, Stats.instance.gameState);
		Assert.Empty(UILayer.instance.layers);
	}

	[Fact]
	public void RestartReloadsTheGameAndExitGoesBackToTheMenu()
	{
		Start(1);
		var first = P;
		Run("1 Escape", "click Exit");
		Assert.True(Scenes.exit.activeInHierarchy);
		Run("click No");
		Assert.False(Scenes.exit.activeSelf);
		// Restart reloads scene 1 with a new Player instance.
		Run("click Restart", "1");
		Assert.Equal(1, Engine.scene);
		Assert.NotSame(first, P);
		Assert.Equal(GameStates.Playing, StatsMain.instance.gameState);
		// Exit is offered on the end panel after death too. Yes returns to the menu scene, whose
		// Stats is a StatsMenu.
		Run("1 R", "30", "click Exit");
		Assert.True(Scenes.end.activeSelf && Scenes.exit.activeInHierarchy);
		Run("click No");
		Assert.False(Scenes.exit.activeSelf);
		Run("click Exit", "click Yes", "60");
		Assert.Equal(0, Engine.scene);
		Assert.IsType<StatsMenu>(Stats.instance);
	}

	[Fact]
	public void HudSlidesAndFadesAwayWhileTheOverlayIsShown()
	{
		Start(1);
		var hud = Find("HUD");
		Run("5");
		Assert.Equal(1f, hud.GetComponent<CanvasGroup>().alpha);
		Run("1 Escape", "12");
		Assert.Equal(0f, hud.GetComponent<CanvasGroup>().alpha);
		// While paused the HUD fades to 0 and slides to -200. After Resume it returns to 1 and 0.
		Assert.Equal(-200f, hud.GetComponent<RectTransform>().anchoredPosition.x, 3);
		Run("click Resume", "12");
		Assert.Equal((1f, 0f), (hud.GetComponent<CanvasGroup>().alpha, hud.GetComponent<RectTransform>().anchoredPosition.x));
	}
}
