/*
 * Menu-scene controller that generates an 11 by 11 grid on wake and, on start, sets the Menu state
 * with a free cursor. Its buttons load scene 1 through the loader or quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StatsMenu : Stats
{
	[Header("StatsMenu")]
	public GameObject UI;
	public bool[,] maze = new bool[0, 0];


	/// <summary>
	/// Does not call AwakeRequired here; Start does, so the instances and settings are wired one
	/// phase later than in other scenes.
	/// </summary>
	protected override void Awake()
	{
		maze = new MazeGenerator().GenerateMaze(11, 11, false);
	}

	protected override void Start()
	{
		AwakeRequired();
		StartRequired();

		instance = this;
		gameState = GameStates.Menu;
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.None;

	}

	protected override void Update()
	{
		base.Update();
		if (Inputs.Actions[InputsEnum.Jump.ToString()].pressedDown || Inputs.Actions[InputsEnum.Back.ToString()].pressedDown)
		{

		}
	}


	public void Play()
	{
		// Entering Cutscene makes repeated clicks do nothing while the scene loads.
		if (gameState != GameStates.Cutscene)
		{
			gameState = GameStates.Cutscene;
			UI.SetActive(false);
			de_soundUI.Invoke();
			SceneLoader.instance.Load(1);
		}
	}
	/// <summary>
	/// Declared without override, so a call through a Stats reference runs the empty base Exit.
	/// </summary>
	public void Exit()
	{
		de_soundUI.Invoke();
		Application.Quit();
	}
}
