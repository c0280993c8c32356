/*
 * On Start, finds the scene object named SoundAndAnimation and passes the inspector-assigned clips
 * to its component: the loops through AddLoops, the rest by direct assignment. Its powerupLoop
 * needs at least two slots.
 */
using UnityEngine;


public class AudioAssets : MonoBehaviour {


	public AudioClip[] loops;
	public AudioClip win;
	public AudioClip winPlus;
	public AudioClip loose;
	public AudioClip powerup1;
	public AudioClip powerup2;
	public AudioClip bombTick;
	


	void Start(){

		var soundObject = GameObject.Find("SoundAndAnimation");
		var soundAndAnimation = soundObject.GetComponent<SoundAndAnimation>();
		soundAndAnimation.AddLoops(loops);
		soundAndAnimation.win = win;
		soundAndAnimation.winPlus = winPlus;
		soundAndAnimation.loose = loose;
		soundAndAnimation.powerupLoop[0] = powerup1;
		soundAndAnimation.powerupLoop[1] = powerup2;
		soundAndAnimation.bombTick = bombTick;
	}



}
