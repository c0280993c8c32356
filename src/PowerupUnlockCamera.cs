/*
 * Renders a spinning power-up icon into its own 128x128 render texture for an unlock display. The
 * camera stays off until Enable(true) is called. Enable(true) also sets the icon's atlas cell from
 * the highest unlocked difficulty, using the same four-wide layout as PowerUp.Init; Update spins
 * the icon only while the camera is on.
 */
using UnityEngine;

public class PowerupUnlockCamera : MonoBehaviour
{
    public RenderTexture unlockRenderTexture;
    Camera camera;
    public GameObject powerup;

    // Use this for initialization
    void Start()
    {
        // Replaces any texture assigned in the Inspector with a new one that has a 16-bit depth
        // buffer.
        unlockRenderTexture = new RenderTexture(128, 128, 16, RenderTextureFormat.Default);
        camera = GetComponent<Camera>();
        camera.enabled = false;
        camera.targetTexture = unlockRenderTexture;
    }

    public void Enable(bool b)
    {
        camera.enabled = b;

        if(b)
        {
            Debug.Log("Enable camera.");
            int newLVL = Settings.GetMaxDifficulty();
            float offsetY = (int)(newLVL / 4.0f) * -0.25f;
            // Example: a max difficulty of 5 gives offset (1.25 - 1, -0.25) = (0.25, -0.25).
            powerup.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2((newLVL * 0.25f) - (int)(newLVL * 0.25f), offsetY));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(camera.enabled)
        {
            powerup.transform.RotateAround(powerup.transform.forward, Time.deltaTime * 5);
        }
    }
}
