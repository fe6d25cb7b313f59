/*
 * Raises firstBoxSmashed and firstBalloonSmashed each once per instance, on its first smash; the
 * two flags are separate, so either event may come first.
 */
using UnityEngine;
using System;

public class TutorLight : MonoBehaviour
{
	public static event Action firstBoxSmashed = delegate () { };
	public static event Action firstBalloonSmashed = delegate () { };
	bool boxSmashed, balloonSmashed;

	public void OnBoxSmashed()
	{
		if (!boxSmashed) {
			boxSmashed = true;
			firstBoxSmashed ();
		}
	}

	public void OnBalloonSmashed()
	{
		if (!balloonSmashed) {
			balloonSmashed = true;
			firstBalloonSmashed ();
		}
	}
}
