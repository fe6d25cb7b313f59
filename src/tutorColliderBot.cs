/*
 * Raises the static playerRoadUp once per instance, when the player first reaches it.
 */
using UnityEngine;
using System;

public class tutorColliderBot : MonoBehaviour
{
	public static event Action playerRoadUp = delegate () { };
	bool reached;

	public void OnPlayerReached()
	{
		if (!reached) {
			reached = true;
			playerRoadUp ();
		}
	}
}
