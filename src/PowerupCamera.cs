/*
 * PowerupCamera renders ten power-up icons, laid out in a row and spinning, into a 2048×256 render
 * texture. Start builds the row, colours it for the current maximum difficulty and then
 * deactivates its own GameObject, so Update runs only after something turns it back on.
 * UpdateDifficulty can be called again later to recolour the icons, but only after Start has
 * filled the array.
 */
using UnityEngine;

public class PowerupCamera : MonoBehaviour {

    public RenderTexture menuRenderTexture;
    public RenderTexture unlockRenderTexture;
    Camera camera;
    public GameObject powerupPrefab;
    public Material activeMaterial;
    public Material inactiveMaterial;
    GameObject[] powerups;
    // Use this for initialization
    void Start () {
        menuRenderTexture = new RenderTexture(2048,256,16,RenderTextureFormat.ARGB32);

        camera = GetComponent<Camera>();
        camera.enabled = true;
        // Giving the camera a target texture makes it draw into that texture and not to the
        // screen.
        camera.targetTexture = menuRenderTexture;

        powerups = new GameObject[10];
        float b = 0.5f;
        // With b = 0.5 and ten icons, the spacing is 1/9 ≈ 0.111, so the local x values run evenly
        // from -0.5 to 0.5.
        float dis = 2*b/(powerups.Length-1);

        for(int i = 0; i < powerups.Length;i++)
        {
            powerups[i] = Instantiate(powerupPrefab);
            powerups[i].transform.SetParent(transform);
            powerups[i].transform.localPosition = new Vector3(-b+i*dis,-0.04f,0.2f);
            powerups[i].transform.localEulerAngles = new Vector3(-100f,0,0f);
        }

        UpdateDifficulty();

        gameObject.SetActive(false);
	}

    /// <summary>
    /// Icons with an index up to and including the maximum difficulty get the active material, set
    /// to their own tile of a four-column atlas. All later icons get the inactive material.
    /// </summary>
    public void UpdateDifficulty()
    {
        int difficulty = Settings.GetMaxDifficulty();
         Debug.Log(difficulty);

        for(int i = 0; i < powerups.Length; i++)
        {
            if(i<=difficulty)
            {
                powerups[i].GetComponent<Renderer>().material = activeMaterial;
                // The row step is -0.25 for every four icons, and the column is the fractional
                // part of i × 0.25. For example, i = 5 gives an offset of (1.25 - 1, -0.25) =
                // (0.25, -0.25).
                float y = ((int) (i/4f))*0.25f*-1;
                 powerups[i].GetComponent<Renderer>().material.SetTextureOffset("_MainTex",new Vector2(i*0.25f - (int) (i*0.25f),y));


            }else{
                powerups[i].GetComponent<Renderer>().material = inactiveMaterial;
            }

       }
    }
	
	// Update is called once per frame
	void Update () {

        for(int i = 0; i < powerups.Length;i++)
        {
        // Each icon spins around its own forward axis, at a rate tied to frame time so the speed
        // does not depend on frame rate.
        powerups[i].transform.RotateAround(powerups[i].transform.forward,Time.deltaTime*5f);
        }
	}
}
