/*
 * Plays an intro animation, loads the Main scene additively behind it, then runs the animation in
 * reverse. The single coroutine hides the first Canvas it finds while the reverse plays, shows it
 * again at the end and destroys this object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Intro : MonoBehaviour {

	public Transform referee;
	public SpriteRenderer talnotia;

	void Start(){
		StartCoroutine(Animate());
	}

	IEnumerator Animate(){
		float t, count = 0.0f;
		while(count < 1){
			count = Mathf.Clamp01(count + Time.deltaTime);	
			t = EasingCurves.easeInOutCubic(0.0f, 1.0f, count);
			referee.localScale = Vector3.one * 0.5f * t;
			referee.localEulerAngles = new Vector3(0, 0, t * 180 * 10);
			// Alpha stays at or below zero until t passes 0.9, e.g. t = 0.95 gives 0.5, so the
			// sprite shows only near the end of the ease.
			talnotia.color = new Color(1, 1, 1, t * 10 - 9);
			yield return 0;
		}

		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("Main", LoadSceneMode.Additive);

		float wait = Time.time;
		while(asyncLoad.isDone == false)
			yield return null;

		Canvas canvas = FindObjectOfType<Canvas>();
		canvas.enabled = false;

		while(Time.time - wait < 1)
			yield return 0;


		while(count > 0f){
			count = Mathf.Clamp01(count - Time.deltaTime);	
			t = EasingCurves.easeInOutCubic(0.0f, 1.0f, count);
			referee.localScale = Vector3.one * 0.5f * t;
			referee.localEulerAngles = new Vector3(0, 0, t * 180 * 10);
			talnotia.color = new Color(1, 1, 1, t);
			yield return 0;
		}
		canvas.enabled = true;
		Destroy(gameObject);
	}

}
