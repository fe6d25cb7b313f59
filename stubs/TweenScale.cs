// Stand-in for the tween library's scale tween: Play() only logs that the tween starts.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
	public void Play()
	{
		Debug.Log("tween " + name + " plays");
	}
}
