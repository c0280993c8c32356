/*
 * Shows a single modal dialog whose text and buttons are chosen by a TYPE, animates it open and
 * closed, and routes button presses into game, settings and purchase code. ShowDialog records the
 * type, fills the message and button labels through one of the SetupDialog overloads, and starts
 * FadeRoutine. The HitButton methods later read that stored type to decide what each press does.
 * FadeRoutine scales the panel and fades the backdrop, and after an animated open it starts
 * WriteText to reveal the message. Start must run before any dialog is shown, since it records the
 * default scale, button color and the graphics list the fade uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Dialog : MonoBehaviour {

	public enum TYPE {
        NONE,
        RESET,
        PURCHASE_RESTORE,
        THANK_YOU_PURCHASE,
        RATE,
        TIME_MODE_INTRO,
        PAUSED,
        NPA,
        PLEASE_WAIT,
        MORE_GAMES};
	/// <summary>
	/// Set by ShowDialog so the HitButton methods and ClosePleaseWait know which dialog a press or
	/// close request belongs to.
	/// </summary>
	private TYPE currentDialogType;

    /// <summary>
    /// Panel scale captured in Start; FadeRoutine animates between it and a flattened copy.
    /// </summary>
    private Vector3 defaultScale;

    public Text dialogText;

    public Button button1;
    public Button button2;
    public Button button3;

    public UnityEngine.Transform dialogParent;
    public UnityEngine.UI.Image backgroundImage;
    /// <summary>
    /// Set by the first Dialog whose Start runs; purchase code checks it for null before calling
    /// ClosePleaseWait.
    /// </summary>
    public static Dialog instance;
    /// <summary>
    /// Graphics disabled during a fade and re-enabled after it, collected once in Start.
    /// </summary>
    List<UnityEngine.UI.MaskableGraphic> allUIElements = new List<MaskableGraphic>();

    /// <summary>
    /// Button1 color at Start, restored by the SetupDialog overloads without a Color parameter,
    /// because the RESET dialog tints button1 red and the tint would otherwise carry over to later
    /// dialogs.
    /// </summary>
    Color defaultButton1Color;

	void Start() {
        // Only the first instance stays registered; a later one removes this component and leaves
        // the existing instance in place.
        if (Dialog.instance != null) {
            GameObject.Destroy(this);
            return;
        }
        instance = this;

        // Captured before any dialog is set up, so these hold the scene's original values.
        defaultButton1Color = button1.GetComponent<Image>().color;
        defaultScale = dialogParent.localScale;

        // Passing true includes inactive children, so buttons hidden at that moment are still
        // disabled and re-enabled during fades.
        MaskableGraphic[] elements = GetComponentsInChildren<MaskableGraphic>(true);

        foreach (MaskableGraphic graphic in elements) {
            // Don't hide the background graphic
            if (graphic.transform != dialogParent)
                allUIElements.Add(graphic);
        }
        
    }

    public void ShowDialog(TYPE dialogType) {
        currentDialogType = dialogType;

        // Types with no case here, such as RATE, THANK_YOU_PURCHASE or NONE, only change
        // currentDialogType and show nothing. PAUSED opens instantly, which also skips the text
        // reveal.
        switch (currentDialogType) {
            case TYPE.RESET:
                // The Color argument selects the overload that tints button1; the integers are
                // Language text indices.
                SetupDialog(0, 1, 2, Color.red);
                StartCoroutine(FadeRoutine(true, false));
                break;

            case TYPE.TIME_MODE_INTRO:
                SetupDialog(0, 1, 2);
                StartCoroutine(FadeRoutine(true, false));
                break;

            case TYPE.PURCHASE_RESTORE:
                // Four indices select the three-button overload, so button3 is visible only in
                // this dialog.
                SetupDialog(15, 16, 17, 2);
                StartCoroutine(FadeRoutine(true, false));
                break;

            case TYPE.PAUSED:
                SetupDialog(5, 6, 7);
                StartCoroutine(FadeRoutine(true, true));
                break;

            case TYPE.NPA:
                SetupDialog(8, 9, 10);
                StartCoroutine(FadeRoutine(true, false));
                break;

            case TYPE.PLEASE_WAIT:
                // Shows only the message with no buttons; it is closed through ClosePleaseWait,
                // which the purchase callbacks call.
                SetupDialog(12);
                StartCoroutine(FadeRoutine(true, false));
                break;

            case TYPE.MORE_GAMES:
                SetupDialog(18, 19, 20);
                StartCoroutine(FadeRoutine(true, false));
                break;
        }
    }

    // Setup dialog with one message and no buttons
    protected void SetupDialog(int dialogTextIndex) {
        // Hides all three buttons so the dialog offers no choices.
        button1.gameObject.SetActive(false);
        button2.gameObject.SetActive(false);
        button3.gameObject.SetActive(false);

        dialogText.text = Language.GetText(dialogTextIndex);
    }

    // Setup dialog with one message and two buttons
    protected void SetupDialog(int dialogTextIndex, int button1TextIndex, int button2TextIndex) {
        button1.gameObject.SetActive(true);
        button2.gameObject.SetActive(true);
        button3.gameObject.SetActive(false);

        button1.GetComponent<Image>().color = defaultButton1Color;
        dialogText.text = Language.GetText(dialogTextIndex);
        button1.GetComponentInChildren<Text>().text = Language.GetText(button1TextIndex);
        button2.GetComponentInChildren<Text>().text = Language.GetText(button2TextIndex);
    }

    protected void SetupDialog(int dialogTextIndex, int button1TextIndex, int button2TextIndex, Color button1Color) {
        button1.gameObject.SetActive(true);
        button2.gameObject.SetActive(true);
        button3.gameObject.SetActive(false);

        button1.GetComponent<Image>().color = button1Color;
        dialogText.text = Language.GetText(dialogTextIndex);
        button1.GetComponentInChildren<Text>().text = Language.GetText(button1TextIndex);
        button2.GetComponentInChildren<Text>().text = Language.GetText(button2TextIndex);
    }

    protected void SetupDialog(int dialogTextIndex, int button1TextIndex, int button2TextIndex, int button3TextIndex) {
        button1.gameObject.SetActive(true);
        button2.gameObject.SetActive(true);
        button3.gameObject.SetActive(true);

        button1.GetComponent<Image>().color = defaultButton1Color;
        dialogText.text = Language.GetText(dialogTextIndex);
        button1.GetComponentInChildren<Text>().text = Language.GetText(button1TextIndex);
        button2.GetComponentInChildren<Text>().text = Language.GetText(button2TextIndex);
        button3.GetComponentInChildren<Text>().text = Language.GetText(button3TextIndex);
    }

    public void HitButton1() {
        Debug.Log("Select button 1. " + currentDialogType);
        switch (currentDialogType) {
            case TYPE.RATE:
                // Opens the store page for the running platform, then records that the user rated.
                if (Application.platform == RuntimePlatform.Android)
                    Application.OpenURL("market://details?id=com.talnotia.kindofsoccer2018");
                else
                    Application.OpenURL("http://itunes.com/apps/KindofSoccer2018");

                Settings.RateInStore();
                break;

            case TYPE.PURCHASE_RESTORE:
                // Swaps to the wait dialog before starting the purchase and returns early,
                // skipping the fade-out below that would close the wait dialog at once. Because
                // the type is set before BuyNonConsumable runs, an immediate failure there can
                // still close it.
                instance.ShowDialog(TYPE.PLEASE_WAIT);
                InAppPurchases.instance.BuyNonConsumable();
                Sound.instance.Playtap();
                return;

            case TYPE.RESET:
                GameObject.FindObjectOfType<GUIOptions>().DoReset();
                break;

            case TYPE.PAUSED:
                GameObject.FindObjectOfType<Game>().TogglePause();
                break;

            case TYPE.NPA:
                // The NPA choice is saved as 1 for this button and as 2 for button2.
                Settings.SetNPA(1);
                GameObject.FindObjectOfType<Game>().CloseDialog();
                break;

            case TYPE.MORE_GAMES:
                GameObject.FindObjectOfType<GUIOptions>().MoreGames();
                GameObject.FindObjectOfType<Game>().CloseDialog();
                break;
        }
        // Every type except PURCHASE_RESTORE, including types with no case above, closes the
        // dialog here.
        StartCoroutine(FadeRoutine(false, false));
        Sound.instance.Playtap();
    }

    public void HitButton2() {
        Debug.Log("Select button 2. " + currentDialogType);
        switch (currentDialogType) {


            // Only the listed types close on button2; for any other type the press just plays the
            // tap sound.
            case TYPE.RESET:
            case TYPE.TIME_MODE_INTRO:
                StartCoroutine(FadeRoutine(false, false));
                break;

            case TYPE.PURCHASE_RESTORE:
                InAppPurchases.instance.RestorePurchases();
                StartCoroutine(FadeRoutine(false, false));
                break;

            case TYPE.PAUSED:
                GameObject.FindObjectOfType<Game>().TogglePause();
                // Pause is toggled off before returning to the title, and the dialog disappears
                // instantly.
                GameObject.FindObjectOfType<Game>().BackToTitle();
                StartCoroutine(FadeRoutine(false, true));
                break;

            case TYPE.NPA:
                Settings.SetNPA(2);
                StartCoroutine(FadeRoutine(false, false));
                GameObject.FindObjectOfType<Game>().CloseDialog();
                break;

            case TYPE.MORE_GAMES:
                StartCoroutine(FadeRoutine(false, false));
                break;
        }
        Sound.instance.Playtap();
    }

    /// <summary>
    /// Button3 is shown only by the PURCHASE_RESTORE setup, and pressing it just closes the dialog.
    /// </summary>
    public void HitButton3() {
        Debug.Log("Select button 3. " + currentDialogType);

        StartCoroutine(FadeRoutine(false, false));
        Sound.instance.Playtap();
    }

    protected IEnumerator FadeRoutine(bool fadeIn, bool instantaneous) {
        if (fadeIn) {
            // Both objects are activated first so the animation is visible; closing deactivates
            // them only after it ends.
            dialogParent.gameObject.SetActive(true);
            backgroundImage.gameObject.SetActive(true);
        }

        // The hidden state keeps the panel width but squashes height to 0.05 and depth to 0, so
        // opening grows the panel vertically from a thin line.
        Vector3 originScale = fadeIn ? new Vector3(defaultScale.x, 0.05f, 0) : defaultScale;
        Vector3 targetScale = fadeIn ? defaultScale : new Vector3(defaultScale.x, 0.05f, 0);
        float originBackgroundAlpha = fadeIn ? 0 : 0.7f;
        float targetBackgroundAlpha = fadeIn ? 0.7f : 0;

        // Starting t at 1 skips the loop and jumps straight to the end state.
        float t = instantaneous ? 1 : 0;

        // Everything but the backdrop is disabled while the panel scales, then all are re-enabled
        // once the scale settles.
        foreach (UnityEngine.UI.MaskableGraphic g in allUIElements) {
            if (g != backgroundImage) {
                g.enabled = false;
            }
        }

        while (t < 1.0f) {
            // t gains three times the frame time, so an animation lasts about a third of a second;
            // at 60 fps it takes about 20 frames. Clamp01 keeps the last, overshooting step within
            // the curve's 0 to 1 input.
            t += Time.deltaTime * 3;

            float scaleCurve = EasingCurves.easeInOutQuint(0, 1, Mathf.Clamp01(t));
            // Scale and backdrop alpha are linear blends weighted by the eased value; at
            // scaleCurve 0.5 a fade-in backdrop has alpha 0.35.
            dialogParent.localScale = (1 - scaleCurve) * originScale + scaleCurve * targetScale;
            float alpha = (1 - scaleCurve) * originBackgroundAlpha + scaleCurve * targetBackgroundAlpha;
            backgroundImage.color = new Color(0, 0, 0, alpha);
            yield return 0;
        }

        // Final values are set exactly, since the last loop step lands on the clamped curve rather
        // than on a fresh frame's target.
        dialogParent.localScale = targetScale;
        backgroundImage.color = new Color(0, 0, 0, targetBackgroundAlpha);
        foreach (UnityEngine.UI.MaskableGraphic g in allUIElements) {
            g.enabled = true;
        }

        if (!fadeIn) {
            dialogParent.gameObject.SetActive(false);
            backgroundImage.gameObject.SetActive(false);
        } else if (!instantaneous) {
            // The text reveal runs only after an animated open, once the graphics are enabled
            // again.
            StartCoroutine(WriteText());
        }
    }

    /// <summary>
    /// Closing is tied to the wait dialog, so a late store callback does not close a different
    /// dialog shown since.
    /// </summary>
    public void ClosePleaseWait() {
        if (currentDialogType == TYPE.PLEASE_WAIT) {
            StartCoroutine(FadeRoutine(false, false));
        }
    }

    IEnumerator WriteText() {
        // Reads the text SetupDialog just wrote; it is put back unchanged at the end so later
        // reads see no color tags.
        string originalText = dialogText.text;

        // Each step marks four more characters white and the rest black, then waits about 1/30 s;
        // an 11-character message steps through 0, 4 and 8 white characters, then shows the plain
        // text.
        for (int i = 0; i < originalText.Length; i += 4) {
            i = Mathf.Min(i, originalText.Length - 1);
            string visibleText = originalText.Substring(0, i);
            string invisibleText = originalText.Substring(i);
            string formattedText = "<color=white>" + visibleText + "</color><color=black>" + invisibleText + "</color>";
            dialogText.text = formattedText;

            yield return new WaitForSeconds(1.0f / 30.0f);
        }

        dialogText.text = originalText;
        yield return 0;

    }
}
