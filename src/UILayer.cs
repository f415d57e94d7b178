/*
 * Keeps a stack of open UI panels on the static instance: layers push themselves when enabled and
 * pop when disabled, and Escape closes the top one. ignorInput counts down one per NavigateLayers
 * call and blocks Escape until it reaches zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILayer : MonoBehaviour
{
	public static UILayer instance;
	[SerializeField] protected bool keep;
	[Header("Debug")]
	public List<UILayer> layers;
	public int ignorInput = 0;
	public bool ignorNavigation = false;


	private void OnEnable()
	{
		instance.layers.Add(this);
	}

	private void OnDisable()
	{
		// Removes the last entry rather than this layer, so layers must be disabled in the reverse
		// order they were enabled.
		instance.layers.RemoveAt(instance.layers.Count - 1);
	}

	public static void NavigateLayers()
	{
		if (instance.ignorNavigation)
			return;

		if (instance.ignorInput == 0)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (0 < instance.layers.Count)
				{
					instance.layers[instance.layers.Count - 1].Navigate();
					instance.ignorInput = 10;
				}
			}
		}
		else
		{
			instance.ignorInput--;
		}
	}
	public virtual void Navigate()
	{
		gameObject.SetActive(false);
		Stats.de_soundUI.Invoke();


	}
}
