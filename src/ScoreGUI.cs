/*
 * Runs the match score HUD as a single shared instance: Start keeps the first copy in the static
 * instance and removes the ScoreGUI component from any later one, hides the score panel and
 * powerup text, and subscribes to Game.OnStartMatch so each match begins at 0 to 0 until OnDisable
 * unsubscribes. Other code drives the panel through ShowScore, UpdateScores and HideScore, plays a
 * short animated banner with ShowPowerupText, and asks CheckUITouched whether the pointer is over
 * UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ScoreGUI : MonoBehaviour
{

	public Image meScoreBackground;
	public Image opponentScoreBackground;

	public Text meScoreText;
	public Text opponenScoreText;

	public GameObject scoreObject;
	public Text powerupText;

	GraphicRaycaster graphicRaycaster;
	Vector2 referenceResolution;

	public static ScoreGUI instance;

	// Use this for initialization
	void Start()
	{
		if (ScoreGUI.instance != null) {
			// Destroy(this) removes only this component, leaving its GameObject in the scene.
			GameObject.Destroy(this);
			return;
		}

		ScoreGUI.instance = this;

		powerupText.enabled = false;

		// CheckUITouched later raycasts through the first GraphicRaycaster found in the scene.
		graphicRaycaster = (GraphicRaycaster) GameObject.FindObjectOfType(typeof(GraphicRaycaster));

		referenceResolution = GetComponent<CanvasScaler>().referenceResolution;
		scoreObject.SetActive(false);
		Game.OnStartMatch += OnStartMatch;
	}

	void OnStartMatch()
	{
		UpdateScore(0, 0);
	}

	public void UpdateScore(int me, int them)
	{
		meScoreText.text = "" + me;
		opponenScoreText.text = "" + them;
	}

	Color opponentColor;
	public void ShowScore(Color opponentColor)
	{
		scoreObject.SetActive(true);
		// Color is a struct, so the stored field keeps the caller's alpha, and only the local copy
		// below is set to 0.8 for the background.
		this.opponentColor = opponentColor;
		opponentColor.a = 0.8f;
		opponentScoreBackground.color = opponentColor;
		meScoreBackground.color = Settings.GetColor();


	}
	public Color GetOpponentColor() { return opponentColor; }

	public void UpdateScores(int playerScore, int opponentScore)
	{
		meScoreText.text = "" + playerScore;
		opponenScoreText.text = "" + opponentScore;
	}

	public void HideScore()
	{
		scoreObject.SetActive(false);

	}

	public void TogglePause()
	{
		GameObject.FindObjectOfType<Game>().TogglePause();
	}

	public void ShowPowerupText(string text)
	{
		powerupText.text = text;
		StartCoroutine(PowerupText());
	}

	public void HidePowerupText()
	{
	}

	IEnumerator PowerupText()
	{
		powerupText.enabled = true;
		float t = 0;
		Vector2 inPosition = new Vector2(0, 80);
		Vector2 outPosition = new Vector2(0, -100);
		while (t < 1)
		{
			// Each frame adds four times the frame time, so fading in takes about 0.25 seconds.
			// Alpha follows the eased curve while position moves linearly, for example at t = 0.5
			// the text sits at (0, -10).
			t = Mathf.Clamp01(t + (Time.deltaTime * 4f));
			float t2 = EasingCurves.easeInOutCubic(0, 1, t);
			powerupText.color = new Color(1f, 1f, 1f, t2);
			powerupText.GetComponent<RectTransform>().anchoredPosition = (1f - t) * outPosition + (t) * inPosition;
			yield return 0;
		}
		yield return new WaitForSeconds(0.7f);
		while (t > 0)
		{
			t = Mathf.Clamp01(t - (Time.deltaTime * 4f));
			float t2 = EasingCurves.easeInOutCubic(0, 1, t);
			powerupText.color = new Color(1f, 1f, 1f, t2);
			powerupText.GetComponent<RectTransform>().anchoredPosition = (1f - t) * outPosition + (t) * inPosition;
			yield return 0;
		}

		powerupText.enabled = false;
	}


	/// <summary>
	/// Returns true when any UI graphic lies under the current mouse position.
	/// </summary>
	public bool CheckUITouched()
	{
		PointerEventData pointer = new PointerEventData(null);
		pointer.position = Input.mousePosition;
		List<RaycastResult> hitObjects = new List<RaycastResult>();

		graphicRaycaster.Raycast(pointer, hitObjects);

		return hitObjects.Count > 0;
	}

	void OnDisable()
	{
		Game.OnStartMatch -= OnStartMatch;
	}
}
