/*
 * Renders this camera into an off-screen texture that is half the screen width wide and 0.375 of
 * that high, e.g. 540 by 202 on a 1080-wide screen. TakeSnapshot renders a frame into it, and
 * SaveToDevice then copies that frame into a texture and writes it as a PNG to persistent storage.
 */
using UnityEngine;
using UnityEngine.UI;

public class Snapshot : MonoBehaviour {

    [HideInInspector]
    public RenderTexture renderTexture;
    Texture2D snapShot;

    public Texture2D lineTexture;


    void Start () {
        renderTexture = new RenderTexture((int)(Screen.width*0.5f), (int)(Screen.width*0.5f*0.375f), 0, RenderTextureFormat.Default);
        GetComponent<Camera>().targetTexture = renderTexture;
    }

    public void TakeSnapshot()
    {
        Debug.Log("Take snapshot");

        GetComponent<Camera>().Render();
    }

    public void SaveToDevice()
    {

        Debug.Log("Start saving.");
        RenderTexture.active = renderTexture;

        Destroy(snapShot);
        snapShot = new Texture2D(renderTexture.width, renderTexture.height);
        snapShot.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0, false);
        snapShot.Apply();
        System.IO.File.WriteAllBytes(Application.persistentDataPath + "/Snapshot" + Settings.GetSnapshowCount() + ".png", snapShot.EncodeToPNG());
    }
}
