/*
 * Resizes every UI rect tagged ScreenRect to match the device safe area. Start gathers the tagged
 * rects, then a coroutine waits until the end of the frame and gives all of them the same
 * sizeDelta, derived from the safe-area inset.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SafeAreaScaler : MonoBehaviour
{

    RectTransform[] screenRects;
    float originalWidth = 0, originalHeight = 0;
    bool init;


    // Use this for initialization
    void Start()
    {
        if (init)
            return;

        GameObject[] objects = GameObject.FindGameObjectsWithTag("ScreenRect");

        screenRects = new RectTransform[objects.Length];

        for (int i = 0; i < objects.Length; i++)
        {
            screenRects[i] = objects[i].GetComponent<RectTransform>();
        }

        // Reads the first tagged rect, so at least one object must carry the tag.
        originalWidth = screenRects[0].sizeDelta.x;
        originalHeight = screenRects[0].sizeDelta.y;

        init = true;

        StartCoroutine(DelayedScale());
    }

    IEnumerator DelayedScale()
    {
        var canvasScaler = FindObjectOfType<CanvasScaler>();

        yield return new WaitForEndOfFrame();

        // Example: width 1125, safe width 1005 and reference width 1920 give (1005 - 1125) * 0.5 *
        // 1920 / 1125 = -102.4 canvas units.
        float widthScale = Screen.safeArea.width - Screen.width;
        widthScale = widthScale * 0.5f * canvasScaler.referenceResolution.x / Screen.width;
        float heightScale = Screen.safeArea.height - Screen.height;
        heightScale = heightScale * 0.5f * canvasScaler.referenceResolution.y / Screen.height;

        for (int i = 0; i < screenRects.Length; i++)
        {
            screenRects[i].sizeDelta = new Vector2(widthScale, heightScale);
        }

    }

}
