/*
 * Drives the options panel. Opening it slides the panel in from the left over about a third of a
 * second, shows XP and the difficulty letter, and points the powerup preview at the preview
 * camera's render texture. Closing it slides the panel down and then hands control back to Game.
 * Difficulty changes and a full reset go through Progress and Settings, then refresh the same
 * labels and buttons through UpdateDifficulty. The remove-ads button follows Settings through an
 * event that Start subscribes and OnDestroy removes. Start must run before the first Slide,
 * because both slide positions come from the canvas reference resolution.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class GUIOptions : MonoBehaviour
{
	public RectTransform optionsRectTransform;
	public Toggle toggleShareData;
	public Toggle toggleSFX;
	public Toggle toggleMusic;
	public Text xpText;
	public Text difficultyText;
	public Image crownImage;
	public Button difficultyDownButton;
	public Button difficultyUpButton;
	public PowerupCamera powerupCamera;
	public RawImage powerupImage;
	public Text nextUnlockText;
	public Button removeAdsButton;

	private Vector2 referenceResolution;
	/// <summary>
	/// Letters shown per difficulty, indexed by Progress.instance.Difficulty, so that value must
	/// stay within 0..9.
	/// </summary>
	private string[] difficultyChars = new string[10] {"A", "B", "C", "D", "E", "F", "G", "M", "Q", "Z"};

	void Start()
	{
		referenceResolution = GetComponent<CanvasScaler>().referenceResolution;

		// Parks the panel one reference width to the left, the same point Slide starts from when
		// sliding in; for a 1920-wide reference it sits at (-1920, 0).
		optionsRectTransform.anchoredPosition = new Vector2(-referenceResolution.x, 0);
		optionsRectTransform.gameObject.SetActive(false);
		
		Settings.OnUpdateSettings += OnUpdateSettings;
		removeAdsButton.interactable = !Settings.GetRemovedAds();
	}

	public void ToggleOptions(bool b)
	{
		// The slide runs as a coroutine, so the label updates below happen at once while the panel
		// is still moving.
		StartCoroutine(Slide(b));
		powerupCamera.gameObject.SetActive(b);
		Sound.instance.Playtap();

		if(b)
		{
			// D8 pads to eight digits, so 1234 shows as 00001234.
			xpText.text = Progress.instance.XP.ToString("D8");
			UpdateDifficulty();

			powerupImage.texture = powerupCamera.menuRenderTexture;
			powerupCamera.UpdateDifficulty();
		}
	}

	public void ChangeDifficulty(bool up)
	{
		Progress.instance.SwitchDifficulty(up);
		// Game receives the level type Progress holds after the switch, so the scene follows the
		// chosen difficulty.
		FindObjectOfType<Game>().SwitchLevelType(Progress.instance.levelType);
		UpdateDifficulty();
		Sound.instance.Playtap();
	}

	public void MoreGames()
	{
		Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
		Sound.instance.Playtap();
	}

	private void UpdateDifficulty()
	{
		difficultyText.text = difficultyChars[Progress.instance.Difficulty];

		// Both buttons are enabled first and then disabled only at the limits, so moving away from
		// a limit re-enables the blocked one.
		difficultyDownButton.interactable = true;
		difficultyUpButton.interactable = true;

		if(Progress.instance.Difficulty == 0)
		{
			difficultyDownButton.interactable = false;
		}
		
		if(Progress.instance.Difficulty >= Settings.GetMaxDifficulty())
		{
			difficultyUpButton.interactable = false;
		}
		
		// Below 9 the next unlock XP is shown; at 9 or more the crown replaces it.
		if(Settings.GetMaxDifficulty() < 9)
		{
			crownImage.enabled = false;
			nextUnlockText.enabled = true;
			nextUnlockText.text = Language.GetText(14) + "   XP " + Progress.instance.GetNextUnlockXP();
		}
		else
		{
			crownImage.enabled = true;
			nextUnlockText.enabled = false;
		}
	}

	public void RemoveAdsButtonHandle()
	{
		Dialog.instance.ShowDialog(Dialog.TYPE.PLEASE_WAIT);
		InAppPurchases.instance.BuyNonConsumable();
		Sound.instance.Playtap();
	}

	public void ResetButton()
	{
		// Only opens the reset dialog; DoReset performs the reset.
		Dialog.instance.ShowDialog(Dialog.TYPE.RESET);
		Sound.instance.Playtap();
	}

	public void DoReset()
	{
		// Settings are reset before Progress, then XP, difficulty controls and the powerup preview
		// are refreshed and Game is switched to level type 0.
		Settings.Reset();
		Progress.instance.Reset();
		xpText.text = Progress.instance.XP.ToString("D8");
		UpdateDifficulty();
		powerupCamera.UpdateDifficulty();
		FindObjectOfType<Game>().SwitchLevelType(0);
	}

	private void OnUpdateSettings()
	{
		removeAdsButton.interactable = !Settings.GetRemovedAds();
	}

	private IEnumerator Slide(bool slideIn)
	{
		if(slideIn)
		{
			optionsRectTransform.gameObject.SetActive(true);
		}
		FindObjectOfType<Title>().Show(!slideIn);
		float timer = 0;
		// Sliding in moves from one width left to the origin; sliding out moves from the origin
		// down by one reference height.
		Vector2 origin = slideIn ? new Vector2(-referenceResolution.x, 0) : Vector2.zero;
		Vector2 destination = slideIn ? Vector2.zero : new Vector2(0, -referenceResolution.y);
		while(timer < 1.0f)
		{
			// At rate 3 the timer reaches 1 after about a third of a second, and Clamp01 makes the
			// last frame land exactly on the destination.
			timer = Mathf.Clamp01(timer + Time.deltaTime * 3.0f);
			float value = EasingCurves.easeInOutCubic(0, 1, timer);
			optionsRectTransform.anchoredPosition = (1 - value) * origin + value * destination;
			yield return 0;
		}

		// Only after sliding out is the panel deactivated, Game told to hide options and the main
		// camera's culling mask set to -1, which in Unity includes every layer.
		if(!slideIn)
		{
			optionsRectTransform.gameObject.SetActive(false);
			FindObjectOfType<Game>().HideOptions();
			Camera.main.cullingMask = -1;
		}
	}

	void OnDestroy()
	{
		// Removes the handler from the static event so it no longer calls this destroyed
		// component.
		Settings.OnUpdateSettings -= OnUpdateSettings;
	}
}
