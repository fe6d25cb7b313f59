/*
 * Raises the static tutorBotKilled once per instance, on the first kill only.
 */
using UnityEngine;
using System;

public class TutorBotHP : MonoBehaviour
{
	public static event Action tutorBotKilled = delegate () { };
	bool killed;

	public void OnKilled()
	{
		if (!killed) {
			killed = true;
			tutorBotKilled ();
		}
	}
}
