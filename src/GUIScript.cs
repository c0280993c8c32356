/*
 * Runs the in-match legacy GUI overlay. Each frame it places the referee marker or a
 * ball-to-referee arrow, puts edge indicators for off-screen players, and sinks and hides the
 * pooled score popups. Other scripts drive it through StartGame, ShowStartScreen, ShowMatchScore,
 * ShowPoints, ShowGetHim and ToggleRefereeArrow. The state field only gates the off-screen
 * indicators, which appear solely in STANDARD. Start builds the popup pool and fetches player
 * renderers from Game, so positionIndicator needs at least as many entries as Game returns
 * renderers.
 */
using UnityEngine;
using System;

public class GUIScript : MonoBehaviour
{
	private const int STANDARD = 1;
	private const int TITLE_SCREEN = 2;
	private const int MATCH_FINISHED = 7;
	private const int OPTIONS = 5;
	private const int SLIDE_OUT_PROMPT = 11;
	private int state = TITLE_SCREEN;

	public Transform[] positionIndicator = new Transform[11];
	public Snapshot snapShot;
	public Transform refereeIndicator;
	public Transform titleTransformTitle;
	public GameObject titleStandard;
	private Vector3 titleStartPosition;
	public Transform ballTransform;
	private string shareMessage;
	public Game game;
	public ScoreGUI scoreGUI;
	public GUIText infoText;
	public GUITexture timeBackground;
	public Material matchInfoMaterial;
	public Transform matchInfoTransform;
	public Color[] opponentColors;
	public Camera camera;
	public Transform newPowerUp;
	public GUIText matchScoreTextPlayer;
	public GUIText matchScoreTextOpponent;
	public Transform refereeArrowTransform;
	public GUIText matchScoreTextTitle;
	public GUITexture scorePaneNewDifficulty;
	public GUITexture scorePaneNewHighscore;
	public Material scorePanePlayerMaterial;
	public Material scorePaneOpponentMaterial;
	public Renderer matchScoreRenderer;
	
	private Renderer[] playerRenderer;
	/// <summary>
	/// Fixed pool of popups; pointsTransformState holds each popup's remaining lifetime in seconds,
	/// with 0 meaning idle.
	/// </summary>
	private Transform[] pointsTransform = new Transform[POINTS_NUM];
	private Renderer[] pointsRenderer = new Renderer[POINTS_NUM];
	private float[] pointsTransformState = new float[POINTS_NUM];
	private float scorePaneAnimationSpeed;
	private int lastSecondsLeft;
	private bool editorIsMobile = true;
	public SoundAndAnimation soundAndAnimation;
	public Transform refereeTransform;
	public Renderer refereeRenderer;
	public Material gethimMaterial;
	public Transform gethimTransform;
	private bool showGetHim = false;
	private float animationMoveSpeed;
	public Material[] pointsMaterial;
	public GameObject pointsPrefab;
	private const int POINTS_NUM = 4;
	private bool refereeArrowActive;
	private int nextPointTransform;
    private Vector3 optionsButtonOrignalScale;
	
    // Use this for initialization
    void Start ()
    {        
        scoreGUI = FindObjectOfType<ScoreGUI>();
        
    	for(int i = 0; i < positionIndicator.Length; i++)
    	{
    		// x = 2 lies outside the 0..1 viewport range these indicators are placed in, which
    		// keeps them off screen.
    		positionIndicator[i].position = new Vector3(2, 0, 0);
    	}
    	
    	for(int i = 0; i < POINTS_NUM; i++)
    	{
    		// Popups are created once, hidden and reused rather than instantiated per score.
    		GameObject pObj = Instantiate(pointsPrefab, new Vector3(200, 66, 0), Quaternion.Euler(20, 180, 180));
    		pointsTransform[i] = pObj.transform;
    		pointsTransformState[i] = 0;
    		pointsRenderer[i] = pObj.GetComponent<Renderer>();
    		pointsRenderer[i].enabled = false;
    	}
		
		refereeIndicator.position = new Vector3(2, 0, 0);
		
		playerRenderer = game.GetPlayerRenderers();
		
		ScaleGUI();
    }
    
    // Update is called once per frame
    void Update ()
    {
    	if(showGetHim)
    	{
			// Angle of the referee around the world origin in the x-z plane, sent to the shader as
			// _Angle; the marker sits 0.25 units nearer the origin than the referee.
			float angle = Mathf.Atan2(-refereeTransform.position.x, refereeTransform.position.z);
    		gethimTransform.position = refereeTransform.position - refereeTransform.position.normalized * 0.25f;
    		gethimMaterial.SetFloat("_Angle", angle);
    	}
		else if (refereeArrowActive && Vector3.SqrMagnitude(refereeTransform.position - ballTransform.position) > 0.4f)
		{
			// The arrow shows only when the squared distance exceeds 0.4, about 0.63 units apart,
			// and sits 0.2 units from the ball toward the referee.
			float angle = Mathf.Atan2(refereeTransform.position.x - ballTransform.position.x, refereeTransform.position.z - ballTransform.position.z);
			refereeArrowTransform.eulerAngles = new Vector3(0, angle * 180 / Mathf.PI, 180);
			refereeArrowTransform.position = ballTransform.position + (refereeTransform.position - ballTransform.position).normalized * 0.2f;
		}
		else
		{
			// Parks the arrow far outside the view when it is not needed.
			refereeArrowTransform.position = new Vector3(100, 150, 0);
		}
    
    	for(int i = 0; i < playerRenderer.Length; ++i)
    	{
    		if(!playerRenderer[i].isVisible && state == STANDARD)
    		{
    			// The clamped viewport point keeps the indicator just inside the screen edges; a
    			// player far to the right gets x = 0.96.
    			Vector3 viewPos = camera.transform.InverseTransformPoint(playerRenderer[i].transform.position);
    			Vector3 projected = camera.WorldToViewportPoint(camera.transform.TransformPoint(viewPos));
    			projected.x = Mathf.Clamp(projected.x, 0.03f, 0.96f);
    			projected.y = Mathf.Clamp(projected.y, 0.042f, 0.95f);
    			positionIndicator[i].position = projected;
    		}
    		else
    		{
    			positionIndicator[i].position = new Vector3(2, 0, 0);
    		}
    	}
    	
    	for(int i = 0; i < POINTS_NUM; ++i)
    	{
    		// Each active popup sinks along its own up axis at 0.1 units per second for one
    		// second, then is hidden and marked idle.
    		if(pointsTransformState[i] != 0)
    		{
    			pointsTransform[i].position -= pointsTransform[i].up * Time.deltaTime * 0.1f;
    			pointsTransformState[i] -= Time.deltaTime;
    			if(pointsTransformState[i] <= 0)
    			{
    				pointsTransformState[i] = 0;
    				pointsRenderer[i].enabled = false;
    			}
    		}
    	}
	}

	private void HideInfoText()
	{
		infoText.enabled = false;
	}
	
	public void ToTitleScreen()
	{
		state = TITLE_SCREEN;
		game.CloseDialog();
	}
	
	public void ShowStartScreen()
	{
		state = TITLE_SCREEN;
		FindObjectOfType<Title>().Show(true);
		scoreGUI.HideScore();
		
		Debug.Log("GUi show start.");
	}
	
	public void StartGame(Color color)
	{
		state = STANDARD;
		// Level type 10 uses the passed color; any other level type indexes opponentColors, which
		// must cover it.
		if(Progress.instance.levelType == 10)
		{
			scoreGUI.ShowScore(color);
		}
		else
		{
			scoreGUI.ShowScore(opponentColors[Progress.instance.levelType]);
		}

		Color c = Settings.GetColor();
		// Indicators use the player's color at half alpha.
		c.a = 0.5f;
    	for(int i = 0; i < positionIndicator.Length; i++)
    	{
    		positionIndicator[i].GetComponent<GUITexture>().color = c;
    	}
	}
	
	public void ShowMatchInfo(int textPos, Color c)
	{
		matchInfoTransform.localScale = new Vector3(1, 1, 1);
		// Each textPos moves the texture by 1/7 of its height, so textPos 3 gives an offset of
		// about -0.4286.
		matchInfoMaterial.SetTextureOffset("_MainTex", new Vector2(0, -0.14285715f * textPos));
		matchInfoMaterial.color = c;
	}

	public void ShowGetHim()
	{
		showGetHim = true;
		gethimTransform.GetComponent<Renderer>().enabled = true;
		// Invoke calls by name, so StopShowGetHim must keep that name; the marker hides after two
		// seconds.
		Invoke("StopShowGetHim", 2.0f);
	}
	
	public void StopShowGetHim()
	{
		gethimTransform.GetComponent<Renderer>().enabled = false;
		showGetHim = false;
	}
	
	public void GameOver()
	{
		scoreGUI.HideScore();
	}

	public void FadeInMatchScore(int playerScore, int opponentScore, int matchScore, int matchScoreType, int xpAdd)
	{
	}

	public void ShowMatchScore()
	{
		state = MATCH_FINISHED;
		// The match info is moved far away rather than disabled.
		matchInfoTransform.position = new Vector3(100000.0f, 0.0f, 0.0f);
		scoreGUI.HideScore();
	}

	public void ToggleRefereeArrow(bool b)
	{
		refereeArrowActive = b;
		if(!b)
		{
			refereeArrowTransform.position = new Vector3(100, 150, 0);
		}
	}
	
	public void ShowPoints(Vector3 pos, int type)
	{
		// Round-robin over the pool: a fifth call reuses the first popup even if it is still
		// showing; type indexes pointsMaterial.
		pointsTransform[nextPointTransform].position = pos;
		pointsTransformState[nextPointTransform] = 1.0f;
		pointsRenderer[nextPointTransform].enabled = true;
		pointsRenderer[nextPointTransform].material = pointsMaterial[type];
		
		nextPointTransform++;
		if(nextPointTransform == POINTS_NUM)
		{
			nextPointTransform = 0;
		}
	}

	void ScaleGUI()
	{
		// Averages the width and height ratios against 960x640; 1920x1080 gives 0.5*2 + 0.5*1.6875
		// ≈ 1.84, so 48 becomes 88.
		float screenScale = (0.5f * Screen.width / 960.0f) + (0.5f * Screen.height / 640.0f);
		matchScoreTextPlayer.fontSize = (int) (48 * screenScale);
		matchScoreTextOpponent.fontSize = (int) (48 * screenScale);
		matchScoreTextTitle.fontSize = (int) (36 * screenScale);
		// infoText scales from its current size, unlike the fixed base sizes above.
		infoText.fontSize = (int) (infoText.fontSize * screenScale);
	}
}
