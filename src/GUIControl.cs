/*
 * Raises firstPedalTouch and firstScreenTouch once per instance each, on the first call; repeats
 * are ignored, and a new scene's instance starts over.
 */
using UnityEngine;
using System;

public class GUIControl : MonoBehaviour
{
	public static event Action firstPedalTouch = delegate () { };
	public static event Action firstScreenTouch = delegate () { };
	bool pedalTouched, screenTouched;

	public void OnPedalTouch()
	{
		if (!pedalTouched) {
			pedalTouched = true;
			firstPedalTouch ();
		}
	}

	public void OnScreenTouch()
	{
		if (!screenTouched) {
			screenTouched = true;
			firstScreenTouch ();
		}
	}
}
