/*
 * Exposes the scene's SoundAndAnimation through a static instance set in Start; Playtap forwards
 * to its tap sound.
 */
using UnityEngine;
using UnityEngine.Events;

public class Sound : MonoBehaviour {

	public static Sound instance;
	public SoundAndAnimation soundAndAnimation;

	// Use this for initialization
	void Start () {
		instance = this;
		soundAndAnimation = FindObjectOfType<SoundAndAnimation> ();
	}

	public void Playtap()
	{
		soundAndAnimation.PlayTap ();
	}



}
