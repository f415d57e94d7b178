/*
 * Drives the menu scene through script lines and checks several things: settings saved to a fresh
 * prefs file and read back, the settings layer with its sliders and Escape handling, the fade into
 * the game scene, and quitting.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void FirstRunSavesDefaultsAndALaterRunReadsTheSavedSettings()
	{
		Game.Start(0);
		Assert.Equal(GameStates.Menu, Stats.instance.gameState);
		Assert.True(Data.isDataReady);
		Assert.NotNull(Inputs.Actions);
		Assert.True(SceneLoader.instance);
		Assert.True(Cursor.visible);
		Assert.Equal(CursorLockMode.None, Cursor.lockState);
		PlayerPrefs.Path = PlayerPrefs.Path;
		Assert.True(PlayerPrefs.HasKey("gameEnter"));
		Assert.Equal((0.5f, 0.5f, ""), (PlayerPrefs.GetFloat("sens"), PlayerPrefs.GetFloat("volume"), PlayerPrefs.GetString("save", null)));

		// These prefs are written to a new file, and the scene is then started without fresh
		// prefs, so the sliders and volume must come from that file.
		Game.FreshPrefs();
		PlayerPrefs.SetInt("gameEnter", 1);
		PlayerPrefs.SetFloat("sens", 0.8f);
		PlayerPrefs.SetFloat("volume", 0.3f);
		PlayerPrefs.Save();
		Game.Start(0, freshPrefs: false);
		Assert.Equal((0.8f, 0.3f, 0.3f), (Data.globalSensetivity, Data.globalVolume, AudioListener.volume));
		Assert.Equal((0.8f, 0.3f), (Scenes.settings.sensSl.value, Scenes.settings.volumeSl.value));
	}

	[Fact]
	public void SettingsPanelSavesTheSlidersResetsAndClosesWithEscape()
	{
		Game.Start(0);
		Game.Run("click Settings", "slider sens 0.7", "slider volume 0.2");
		// The settings panel is the only open layer.
		Assert.Equal(new UILayer[] { Scenes.settings }, UILayer.instance.layers);
		PlayerPrefs.Path = PlayerPrefs.Path;
		Assert.Equal((0.7f, 0.2f, 0.2f), (PlayerPrefs.GetFloat("sens"), PlayerPrefs.GetFloat("volume"), AudioListener.volume));

		Game.Run("click Reset");
		Assert.Equal((0.5f, 0.5f, 0.5f), (PlayerPrefs.GetFloat("sens"), Scenes.settings.volumeSl.value, AudioListener.volume));
		Game.Run("1 Escape");
		Assert.False(Scenes.settings.gameObject.activeSelf);
		Assert.Empty(UILayer.instance.layers);
		Game.Run("click Settings", "click Back");
		Assert.False(Scenes.settings.gameObject.activeSelf);
	}

	[Fact]
	public void EscapeIsIgnoredForTenUpdatesAfterClosingALayer()
	{
		Game.Start(0);
		Game.Run("click Settings", "1 Escape");
		// Closing a layer with Escape sets the ignore counter to 10. Five steps later, Escape is
		// still ignored and the reopened panel stays. After five more steps, Escape closes it.
		Assert.Equal(10, UILayer.instance.ignorInput);
		Game.Run("click Settings", "5", "1 Escape");
		Assert.True(Scenes.settings.gameObject.activeSelf);
		Game.Run("5", "1 Escape");
		Assert.False(Scenes.settings.gameObject.activeSelf);
	}

	[Fact]
	public void PlayFadesToBlackThenLoadsTheGameOnce()
	{
		Game.Start(0);
		// After 25 steps of the fade, alpha is around half.
		Game.Run("click Play", "25");
		Assert.Equal(GameStates.Cutscene, Stats.instance.gameState);
		Assert.True(SceneLoader.instance.fade.gameObject.activeSelf);
		Assert.InRange(SceneLoader.instance.fade.color.a, 0.4f, 0.6f);
		((StatsMenu)Stats.instance).Play();
		Game.Run("80");
		Assert.Equal(1, Engine.scene);
		Assert.Equal(GameStates.Playing, Stats.instance.gameState);
		Assert.False(SceneLoader.instance.fade.gameObject.activeSelf);
		Assert.Single(Game.Log.ToString().Split('\n').Where(l => l.Contains("Loaded")));
	}

	[Fact]
	public void ExitQuits()
	{
		Game.Start(0);
		Game.Run("click Exit");
		Assert.True(Application.quitRequested);
	}
}
