/*
 * A pause panel layer that raises StatsMain.de_Resume when closed by Escape or the Resume button.
 */
using UnityEngine;

public class UIPauseController : UILayer
{
	public static new UIPauseController instance;
	[SerializeField] protected UISettingsController settings_P;

	public override void Navigate()
	{
		base.Navigate();
		StatsMain.de_Resume?.Invoke();


	}

	public void Resume()
	{
		if (UILayer.instance.ignorInput == 0)
		{
			StatsMain.de_Resume?.Invoke();

		}
	}
}
