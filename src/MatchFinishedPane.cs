/*
 * Shows the end-of-match results pane. Show fills in scores, XP gain and unlock progress, chooses
 * the snapshot or the unlocked-powerup render by whether a new difficulty was unlocked, and slides
 * the pane in from the left over about half a second. Sliding in also puts GUIScript into its
 * match-finished state. Hide slides the pane down, then returns the game to the title, shows an ad
 * and switches off both preview sources.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MatchFinishedPane : MonoBehaviour
{
	public RectTransform paneRectTransform;
	public Text playerScoreText;
	public Text opponentScoreText;
	public Text matchTitleText;
	public Image playerScoreBackground;
	public Image opponentScoreBackground;
	public Text xpDetailText;
	public RawImage snapShotRawImage;
	public RawImage unlockPowerup;
	public Text unlockPowerupText;
	public Image crownImage;
	private Vector2 referenceResolution;
	public PowerupUnlockCamera powerupUnlockCamera;
	public Snapshot snapshot;

	void Start()
	{
		referenceResolution = GetComponent<CanvasScaler>().referenceResolution;
		paneRectTransform.anchoredPosition = new Vector2(-referenceResolution.x, 0);
	}

	public void Show(int playerScore, int opponentScore, bool newDifficultyUnlocked, int xpAdd)
	{
		// The unlock camera is enabled in both cases; the snapshot is active only when nothing was
		// unlocked.
		snapshot.gameObject.SetActive(!newDifficultyUnlocked);
		powerupUnlockCamera.Enable(true);

		unlockPowerup.enabled = newDifficultyUnlocked;
		unlockPowerup.texture = powerupUnlockCamera.unlockRenderTexture;
		unlockPowerupText.enabled = newDifficultyUnlocked;
		snapShotRawImage.enabled = !newDifficultyUnlocked;

		Color color = Settings.GetColor();
		// Very light colors are darkened to 80% and very dark ones raised to 130%; grayscale 0.97
		// takes the 0.8 branch.
		if(color.grayscale > 0.95f)
		{
			playerScoreBackground.color = color * 0.8f;
		}
		else if(color.grayscale < 0.1f)
		{
			playerScoreBackground.color = color * 1.3f;
		}
		else
		{
			playerScoreBackground.color = color;
		}

		playerScoreText.text = string.Empty + playerScore;
		opponentScoreText.text = string.Empty + opponentScore;

		matchTitleText.text = "+ " + xpAdd + " XP";

		if(Settings.GetMaxDifficulty() < 9)
		{
			xpDetailText.text = "XP  " + Progress.instance.XP + " \n" + Language.GetText(13) + "  " + Progress.instance.GetNextUnlockXP();
			crownImage.enabled = false;
		}
		else
		{
			crownImage.enabled = true;
			xpDetailText.text = "          " + Progress.instance.XP;
		}

		StartCoroutine(Slide(true));
	}

	public void Hide()
	{
		StartCoroutine(Slide(false));
	}

	private IEnumerator Slide(bool slideIn)
	{
		if(slideIn)
		{
			paneRectTransform.gameObject.SetActive(true);

			FindObjectOfType<GUIScript>().ShowMatchScore();
		}
		
		float timer = 0;
		Vector2 origin = slideIn ? new Vector2(-referenceResolution.x, 0) : Vector2.zero;
		Vector2 destination = slideIn ? Vector2.zero : new Vector2(0, -referenceResolution.y);
		while(timer < 1.0f)
		{
			// At rate 2 the slide lasts about half a second.
			timer = Mathf.Clamp01(timer + Time.deltaTime * 2.0f);
			float value = EasingCurves.easeInOutCubic(0, 1, timer);
			paneRectTransform.anchoredPosition = (1 - value) * origin + value * destination;
			yield return 0;
		}

		if(!slideIn)
		{
			paneRectTransform.gameObject.SetActive(false);

			FindObjectOfType<Game>().BackToTitle();
			Ads.instance.ShowAd();

			snapshot.gameObject.SetActive(false);
			powerupUnlockCamera.Enable(false);
		}
		else
		{
			// The snapshot texture is assigned only once the slide-in has finished.
			snapShotRawImage.texture = snapshot.renderTexture;
		}
	}
}
