/*
 * Raises the static firstJoystickDrag event only on this instance's first drag.
 */
using UnityEngine;
using System;

public class JoystickTutor : MonoBehaviour
{
	public static event Action firstJoystickDrag = delegate () { };
	bool dragged;

	public void OnJoystickDrag()
	{
		if (!dragged) {
			dragged = true;
			firstJoystickDrag ();
		}
	}
}
