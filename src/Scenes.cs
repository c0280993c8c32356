/*
 * Builds each scene in code and registers its builder with Engine under a name, so loading that
 * name runs the builder. Small helpers create objects with components, fresh materials, silent
 * clips, sphere colliders, UI rectangles, labels and buttons. BuildMain and BuildCanvas then wire
 * every reference between the components they create. Templates pass through Engine.KeepAsPrefab,
 * and many objects start far from the field or hidden until gameplay moves or shows them. The
 * canvas is built last, and within it the dialog comes last so that it covers every pane.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandIn;

/// <summary>
/// The game's three scenes, built in code as Unity would load them from the editor: "Intro",
/// "Main" and "AudioAssets". Inspector fields are set here; art and sound are blank placeholders.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		// Only registers the builders; nothing is built until Engine loads a scene by name, as
		// Device.Launch does with "Intro".
		Engine.RegisterScene("Intro", BuildIntro);
		Engine.RegisterScene("Main", BuildMain);
		Engine.RegisterScene("AudioAssets", BuildAudioAssets);
	}

	static GameObject Make(string name, Transform parent, Vector3 position, params Type[] types)
	{
		// SetParent with false keeps local values, so the position set next is relative to the
		// parent, or in world space when parent is null.
		GameObject g = new GameObject(name, types);
		g.transform.SetParent(parent, false);
		g.transform.localPosition = position;
		return g;
	}

	static GameObject Shape(string name, Transform parent, Vector3 position, Material material = null, bool shown = true)
	{
		// Each shape gets a MeshRenderer but no MeshFilter. A null material falls back to a new
		// one named after the object.
		GameObject g = Make(name, parent, position, typeof(MeshRenderer));
		g.GetComponent<Renderer>().sharedMaterial = material ?? Mat(name);
		g.GetComponent<Renderer>().enabled = shown;
		return g;
	}

	static GameObject Trigger(string name, Transform parent, Vector3 position, int layer, float radius, bool trigger = true)
	{
		// Trigger defaults to true; the ball is the one sphere built here that is solid. The layer
		// and radius decide what physics contacts see.
		GameObject g = Shape(name, parent, position);
		g.layer = layer;
		SphereCollider c = g.AddComponent<SphereCollider>();
		c.radius = radius;
		c.isTrigger = trigger;
		return g;
	}

	static Material Mat(string name)
	{
		// Each call makes a distinct material, so objects given separate results can be changed
		// independently.
		return new Material(Shader.Find("Standard")) { name = name };
	}

	static AudioClip Clip(string name, float seconds = 0.5f)
	{
		// A silent mono clip at 44100 Hz: the default 0.5 s gives 22050 samples, and 8 s gives
		// 352800.
		return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
	}

	/// <summary>
	/// count placeholders named name0, name1 and so on.
	/// </summary>
	static T[] Many<T>(string name, int count, Func<string, T> make)
	{
		T[] made = new T[count];
		for(int i = 0; i < count; i++)
		{
			made[i] = make(name + i);
		}
		return made;
	}

	static GameObject UI(string name, Transform parent, float x, float y, float w, float h, params Type[] types)
	{
		// RectTransform goes first so the object is created with it instead of a plain Transform;
		// for example, (Image, Button) becomes (RectTransform, Image, Button).
		Type[] all = new Type[types.Length + 1];
		all[0] = typeof(RectTransform);
		types.CopyTo(all, 1);
		GameObject g = Make(name, parent, Vector3.zero, all);
		RectTransform r = g.GetComponent<RectTransform>();
		// With the default centre anchors, the position is measured from the parent's centre and
		// sizeDelta is the width and height in reference units.
		r.anchoredPosition = new Vector2(x, y);
		r.sizeDelta = new Vector2(w, h);
		return g;
	}

	static Text Label(string name, Transform parent, float x, float y, float w, float h, string text = "")
	{
		Text t = UI(name, parent, x, y, w, h, typeof(Text)).GetComponent<Text>();
		t.text = text;
		// Labels take no raycasts, so text never catches touches meant for the UI beneath it.
		t.raycastTarget = false;
		return t;
	}

	static Button Button(string name, Transform parent, float x, float y, UnityAction onClick, bool label = false)
	{
		// All buttons share a 300 by 120 size. A null onClick leaves the listener to the caller,
		// as the toggles do.
		GameObject g = UI(name, parent, x, y, 300, 120, typeof(Image), typeof(Button));
		if(onClick != null)
		{
			g.GetComponent<Button>().onClick.AddListener(onClick);
		}
		if(label)
		{
			// The optional child label is named "Text"; only the dialog buttons ask for one.
			Label("Text", g.transform, 0, 0, 300, 120);
		}
		return g.GetComponent<Button>();
	}

	static void BuildIntro()
	{
		// Game accepts the title tap only once no Intro component is left in the scene.
		Intro intro = Make("Intro", null, Vector3.zero).AddComponent<Intro>();
		intro.referee = Make("IntroReferee", intro.transform, Vector3.zero, typeof(SpriteRenderer)).transform;
		intro.talnotia = Make("Logo", intro.transform, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
	}

	static void BuildAudioAssets()
	{
		AudioAssets a = Make("AudioAssets", null, Vector3.zero).AddComponent<AudioAssets>();
		// The two loops last 8 s, the power-up sounds 3 s, and the other clips the default 0.5 s.
		a.loops = new AudioClip[] { Clip("loop0", 8), Clip("loop1", 8) };
		a.win = Clip("win");
		a.winPlus = Clip("winPlus");
		a.loose = Clip("loose");
		a.powerup1 = Clip("powerup1", 3);
		a.powerup2 = Clip("powerup2", 3);
		a.bombTick = Clip("bombTick");
	}

	static void BuildMain()
	{
		// Service and manager objects come first, each on its own root; Menu carries three
		// components on a single object.
		Make("Ads", null, Vector3.zero).AddComponent<Ads>();
		Make("InAppPurchases", null, Vector3.zero).AddComponent<InAppPurchases>();
		Make("AnalyticsManager", null, Vector3.zero).AddComponent<AnalyticsManager>();
		Make("Menu", null, Vector3.zero, typeof(Menu), typeof(DevelopmentTools), typeof(TextureAssets));
		Make("Progress", null, Vector3.zero).AddComponent<Progress>();
		Sound sound = Make("Sound", null, Vector3.zero).AddComponent<Sound>();

		// Cameras
		GameObject cameraObject = Make("Main Camera", null, new Vector3(0, 1.4f, -1.3f), typeof(Camera), typeof(TransitionEffect));
		// The MainCamera tag is what lets Camera.main find this camera, which Device's taps and
		// Game's field point both use. It sits 1.4 up and 1.3 back, tilted 50 degrees down.
		cameraObject.tag = "MainCamera";
		cameraObject.transform.eulerAngles = new Vector3(50, 0, 0);
		Camera camera = cameraObject.GetComponent<Camera>();
		// The snapshot camera starts at the main camera's position.
		Snapshot snapshot = Make("SnapshotCamera", null, cameraObject.transform.position, typeof(Camera)).AddComponent<Snapshot>();
		snapshot.lineTexture = new Texture2D(4, 4);
		// The power-up and unlock cameras are placed high above the field, at heights 50 and 60.
		PowerupCamera powerupCamera = Make("PowerupCamera", null, new Vector3(0, 50, 0), typeof(Camera)).AddComponent<PowerupCamera>();
		// The icon is handed over through Engine.KeepAsPrefab rather than used in place.
		powerupCamera.powerupPrefab = Engine.KeepAsPrefab(Shape("PowerupIcon", null, Vector3.zero));
		powerupCamera.activeMaterial = Mat("PowerupActive");
		powerupCamera.inactiveMaterial = Mat("PowerupInactive");
		PowerupUnlockCamera unlockCamera = Make("PowerupUnlockCamera", null, new Vector3(0, 60, 0), typeof(Camera)).AddComponent<PowerupUnlockCamera>();
		unlockCamera.powerup = Shape("UnlockIcon", unlockCamera.transform, new Vector3(0, 0, 0.2f));

		// Field: the players' area lies within about 1.34 of the centre; solid walls around it.
		Material fieldMaterial = Mat("Field");
		Shape("Field", null, Vector3.zero, fieldMaterial);
		// Walls are 0.2 thick at x ±1.7 and z ±1.4, so their inner faces lie at x ±1.6 and z ±1.3.
		// The side walls are 3 long and span z −1.5 to 1.5, and the end walls span x −1.8 to 1.8,
		// closing the corners.
		Vector3[] wallPositions = { new Vector3(1.7f, 0, 0), new Vector3(-1.7f, 0, 0), new Vector3(0, 0, 1.4f), new Vector3(0, 0, -1.4f) };
		Vector3[] wallSizes = { new Vector3(0.2f, 1, 3), new Vector3(0.2f, 1, 3), new Vector3(3.6f, 1, 0.2f), new Vector3(3.6f, 1, 0.2f) };
		for(int i = 0; i < 4; i++)
		{
			GameObject wall = Make("Wall" + i, null, wallPositions[i], typeof(BoxCollider));
			// Layer 16 marks the walls. They get no renderer, so they are invisible, and their box
			// colliders are solid.
			wall.layer = 16;
			wall.GetComponent<BoxCollider>().size = wallSizes[i];
		}

		// Players
		Material playerMaterial = Mat("Player");
		Transform[] players = new Transform[11];
		// All eleven players start at the origin until Game lays them out. Layer 9, the tag
		// "Player" and a 0.05 trigger sphere mark them.
		for(int i = 0; i < 11; i++)
		{
			GameObject p = Trigger("Player" + i, null, Vector3.zero, 9, 0.05f);
			p.tag = "Player";
			// One material object is shared by all eleven players and also handed to Ball.
			p.GetComponent<Renderer>().sharedMaterial = playerMaterial;
			p.AddComponent<Player>();
			players[i] = p.transform;
		}

		Game game = Make("Game", null, Vector3.zero).AddComponent<Game>();
		game.playerTransform = players;
		game.fieldMaterial = fieldMaterial;
		game.snapshot = snapshot;

		// Ball and referee
		GameObject ballObject = Trigger("Ball", null, Vector3.zero, 0, 0.025f, false);
		game.ballRigidbody = ballObject.AddComponent<Rigidbody>();
		Ball ball = ballObject.AddComponent<Ball>();
		game.ball = ball;
		ball.trailRenderer = ballObject.AddComponent<TrailRenderer>();
		ball.particleSystem = ballObject.AddComponent<ParticleSystem>();
		ball.shadowTransform = Shape("BallShadow", null, Vector3.zero).transform;
		// The bomb and the remote arrow start hidden; the shadow and hexagon are shown.
		ball.bombTransform = Shape("BallBomb", null, Vector3.zero, null, false).transform;
		ball.remoteArrowTransform = Shape("RemoteArrow", null, Vector3.zero, null, false).transform;
		ball.hexagonTransform = Shape("BallHexagon", null, Vector3.zero).transform;
		ball.playerMaterial = playerMaterial;
		ball.playerShootMaterial = Mat("PlayerShoot");
		ball.game = game;

		SoundAndAnimation soundAndAnimation = Make("SoundAndAnimation", null, Vector3.zero,
			typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource)).AddComponent<SoundAndAnimation>();
		// The roles by index rely on GetComponents listing the five sources in the order they were
		// added: source 1 loops and source 4 holds the bing clip.
		AudioSource[] sources = soundAndAnimation.GetComponents<AudioSource>();
		sources[1].loop = true;
		sources[4].clip = Clip("bing");
		// Many builds numbered placeholders such as Animation0 to Animation5. The clip arrays need
		// a lambda because Clip has an optional parameter and so cannot convert to Func<string,
		// AudioClip> as a method group.
		soundAndAnimation.animationMaterials = Many("Animation", 6, Mat);
		soundAndAnimation.musicLoopSpeeds = new int[] { 120, 128 };
		soundAndAnimation.ball = ball;
		soundAndAnimation.opponentMean = Many("opponentMean", 2, name => Clip(name));
		soundAndAnimation.playerHit = Many("playerHit", 2, name => Clip(name));
		soundAndAnimation.roundLost = Many("roundLost", 2, name => Clip(name));
		soundAndAnimation.powerupLoop = Many("powerupLoop", 2, name => Clip(name));
		soundAndAnimation.powerupSfx = Many("powerupSfx", 2, name => Clip(name));
		soundAndAnimation.ballHit = Clip("ballHit");
		soundAndAnimation.ballArrive = Clip("ballArrive");
		soundAndAnimation.hitReferee = Clip("hitReferee");
		soundAndAnimation.takePowerup = Clip("takePowerup");
		soundAndAnimation.wallBounce = Clip("wallBounce");
		soundAndAnimation.tick = Clip("tick");
		soundAndAnimation.switchSound = Clip("switch");
		soundAndAnimation.tapSound = Clip("tap");
		soundAndAnimation.laser = Clip("laser");
		soundAndAnimation.stopClip = Clip("stop");
		soundAndAnimation.stopEndClip = Clip("stopEnd");
		game.soundAndAnimation = soundAndAnimation;
		sound.soundAndAnimation = soundAndAnimation;

		// The referee starts at (0.6, 0, 0.6) on layer 12.
		Referee referee = Trigger("Referee", null, new Vector3(0.6f, 0, 0.6f), 12, 0.05f).AddComponent<Referee>();
		referee.ballRigidbody = game.ballRigidbody;
		referee.game = game;
		referee.soundAndAnimation = soundAndAnimation;
		referee.hexagonTransform = Shape("RefereeHexagon", null, Vector3.zero).transform;
		// A second layer-12 sphere, parked at (−100, −100, −100) with its renderer and collider
		// off. Referee receives its transform, and the Doppelganger power-up receives its
		// renderer.
		GameObject doppelganger = Trigger("Doppelganger", null, new Vector3(-100, -100, -100), 12, 0.05f);
		doppelganger.GetComponent<Renderer>().enabled = false;
		doppelganger.GetComponent<Collider>().enabled = false;
		referee.doppelGangerTransform = doppelganger.transform;
		ball.referee = referee;

		// Opponents
		OpponentTeam opponentTeam = Make("OpponentTeam", null, Vector3.zero).AddComponent<OpponentTeam>();
		opponentTeam.game = game;
		opponentTeam.referee = referee;
		opponentTeam.ballRigidbody = game.ballRigidbody;
		opponentTeam.opponentStandardShader = Shader.Find("Opponent");
		opponentTeam.opponentRandomShader = Shader.Find("OpponentRandom");
		opponentTeam.opponentMaterial = Mat("Opponent");
		opponentTeam.opponentGroundMaterial = Mat("OpponentGround");
		// One texture per index from 0 to 10.
		opponentTeam.opponentTexture = new Texture2D[11];
		for(int i = 0; i < 11; i++)
		{
			opponentTeam.opponentTexture[i] = new Texture2D(4, 4) { name = "Opponent" + i };
		}
		opponentTeam.randomOpponentColors = new Color[] { new Color(0.2f, 0.6f, 1), new Color(1, 0.8f, 0.1f) };
		opponentTeam.randomFieldColors = new Color[] { new Color(0.1f, 0.3f, 0.1f), new Color(0.2f, 0.2f, 0.3f) };
		// Opponent template on layer 10 with a MeshFilter and two empty skin meshes; OpponentTeam
		// receives it only through KeepAsPrefab.
		GameObject opponentPrefab = Trigger("Opponent", null, Vector3.zero, 10, 0.05f);
		opponentPrefab.GetComponent<Renderer>().sharedMaterial = opponentTeam.opponentMaterial;
		opponentPrefab.AddComponent<MeshFilter>();
		Opponent opponent = opponentPrefab.AddComponent<Opponent>();
		opponent.opponentSkinTypes = new Mesh[] { new Mesh(), new Mesh() };
		opponent.standardOpponentMaterial = opponentTeam.opponentMaterial;
		opponentTeam.opponentPrefab = Engine.KeepAsPrefab(opponentPrefab);
		game.opponentTeam = opponentTeam;
		ball.opponentTeam = opponentTeam;

		// Tokens
		Tokens tokens = Make("Tokens", null, Vector3.zero).AddComponent<Tokens>();
		tokens.game = game;
		tokens.ballRigidbody = game.ballRigidbody;
		tokens.soundAndAnimation = soundAndAnimation;
		tokens.particleSystem = tokens.gameObject.AddComponent<ParticleSystem>();
		// Token template on layer 18 with a 0.03 trigger; Device.Look reports layer-18 colliders
		// near the field as tokens.
		tokens.tokenPrefab = Engine.KeepAsPrefab(Trigger("Token", null, Vector3.zero, 18, 0.03f));
		// The token hexagon template is parked at (200, 200, 200).
		tokens.tokenHexagon = Engine.KeepAsPrefab(Shape("TokenHexagon", null, new Vector3(200, 200, 200)));
		soundAndAnimation.tokens = tokens;
		game.tokens = tokens;
		ball.tokens = tokens;

		// Power-ups, in the order of their type numbers
		PowerUpManager powerUpManager = Make("PowerUpManager", null, Vector3.zero, typeof(ParticleSystem)).AddComponent<PowerUpManager>();
		powerUpManager.game = game;
		powerUpManager.ball = ball;
		powerUpManager.ballRigidbody = game.ballRigidbody;
		powerUpManager.soundAndAnimation = soundAndAnimation;
		powerUpManager.opponentTeam = opponentTeam;
		powerUpManager.particleSystem = powerUpManager.GetComponent<ParticleSystem>();
		powerUpManager.powerupCircle = Shape("PowerupCircle", null, new Vector3(100, 50, 0)).transform;
		powerUpManager.magicRenderer = Shape("Magic", null, Vector3.zero, null, false).GetComponent<Renderer>();
		// Array position is the type number: each power-up's type is set to its index, and the
		// casts below depend on these positions, for example 7 for Catapult.
		Type[] powerUpTypes = { typeof(Laser), typeof(Ice), typeof(Remote), typeof(Bomb), typeof(Stop), typeof(Acid), typeof(Forest),
			typeof(Catapult), typeof(Reinforcements), typeof(Order), typeof(Doppelganger), typeof(Trophy) };
		powerUpManager.powerUp = new PowerUp[powerUpTypes.Length];
		for(int i = 0; i < powerUpTypes.Length; i++)
		{
			// Each power-up starts at (150, 150, 0), far from the field, on layer 14. It gets a
			// child Sign shape whose renderer becomes signRenderer.
			GameObject g = Trigger(powerUpTypes[i].Name, null, new Vector3(150, 150, 0), 14, 0.05f);
			PowerUp p = (PowerUp)g.AddComponent(powerUpTypes[i]);
			p.type = i;
			p.powerUpTransform = Shape("Sign", g.transform, Vector3.zero).transform;
			p.signRenderer = p.powerUpTransform.GetComponent<Renderer>();
			powerUpManager.powerUp[i] = p;
		}
		powerUpManager.laser = (Laser)powerUpManager.powerUp[0];
		powerUpManager.laser.laserRenderer = Shape("LaserBeam", null, Vector3.zero, null, false).GetComponent<Renderer>();
		((Ice)powerUpManager.powerUp[1]).iceField = Shape("IceField", null, Vector3.zero, null, false).transform;
		((Bomb)powerUpManager.powerUp[3]).particleSystem = Make("BombParticles", null, Vector3.zero).AddComponent<ParticleSystem>();
		((Acid)powerUpManager.powerUp[5]).acidShader = Shader.Find("Acid");
		Forest forest = (Forest)powerUpManager.powerUp[6];
		// Eight trees are parked at x 450.
		forest.treeTransform = new Transform[8];
		for(int i = 0; i < 8; i++)
		{
			forest.treeTransform[i] = Shape("Tree" + i, null, new Vector3(450, 0, 0)).transform;
		}
		powerUpManager.catapult = (Catapult)powerUpManager.powerUp[7];
		powerUpManager.catapult.catapult = Shape("CatapultModel", null, new Vector3(-200, -200, -200)).transform;
		powerUpManager.catapult.catapultOpen = Shape("CatapultOpen", null, new Vector3(-200, -200, -200)).transform;
		Reinforcements reinforcements = (Reinforcements)powerUpManager.powerUp[8];
		reinforcements.soldierTransform = new Transform[4];
		for(int i = 0; i < 4; i++)
		{
			// Soldiers share the player layer 9 but are tagged "soldier". They are hidden, have
			// Player disabled and are parked at x 300.
			GameObject soldier = Trigger("Soldier" + i, null, new Vector3(300, 0, 0), 9, 0.05f);
			soldier.tag = "soldier";
			soldier.GetComponent<Renderer>().enabled = false;
			soldier.AddComponent<Player>().enabled = false;
			reinforcements.soldierTransform[i] = soldier.transform;
		}
		Order order = (Order)powerUpManager.powerUp[9];
		order.fieldMaterial = fieldMaterial;
		// Two small textures for the standard and ordered field lines, both referring to the
		// shared field material.
		order.standardLines = new Texture2D(4, 4) { name = "StandardLines" };
		order.orderedLines = new Texture2D(4, 4) { name = "OrderedLines" };
		Doppelganger doppelgangerPowerUp = (Doppelganger)powerUpManager.powerUp[10];
		doppelgangerPowerUp.doppelgangerRenderer = doppelganger.GetComponent<Renderer>();
		doppelgangerPowerUp.doppelgangerMaterial = Mat("Doppelganger");
		Trophy trophy = (Trophy)powerUpManager.powerUp[11];
		// The trophy starts hidden at x 300 and carries its own particle system.
		trophy.trophyTransform = Shape("TrophyModel", null, new Vector3(300, 0, 0), null, false).transform;
		trophy.particleSystem = trophy.trophyTransform.gameObject.AddComponent<ParticleSystem>();
		game.powerUpManager = powerUpManager;
		ball.powerUpManager = powerUpManager;

		// Legacy GUI, in viewport coordinates
		Transform legacyGUI = Make("LegacyGUI", null, Vector3.zero, typeof(LegacyGUIScaler), typeof(GUIScaler)).transform;
		Tutorial tutorial = Make("Tutorial", null, Vector3.zero).AddComponent<Tutorial>();
		tutorial.tutorialText = Make("TutorialText", legacyGUI, new Vector3(0.5f, 0.8f, 0), typeof(GUIText)).GetComponent<GUIText>();
		tutorial.infoTexture = Make("TutorialInfo", legacyGUI, new Vector3(0.5f, 0.8f, 0), typeof(GUITexture)).GetComponent<GUITexture>();
		tutorial.tutorialCross = Shape("TutorialCross", null, new Vector3(190, 0, 0)).transform;
		tutorial.tutorialArrowPrefab = Engine.KeepAsPrefab(Shape("TutorialArrow", null, Vector3.zero));
		tutorial.game = game;
		tutorial.ball = ball;
		tutorial.opponentTeam = opponentTeam;
		tutorial.referee = referee;
		tutorial.powerUpManager = powerUpManager;
		game.tutorial = tutorial;
		ball.tutorial = tutorial;

		GUIScript guiScript = Make("GUIScript", null, Vector3.zero).AddComponent<GUIScript>();
		guiScript.game = game;
		guiScript.camera = camera;
		guiScript.soundAndAnimation = soundAndAnimation;
		guiScript.ballTransform = ball.transform;
		guiScript.refereeTransform = referee.transform;
		guiScript.infoText = Make("InfoText", legacyGUI, new Vector3(0.5f, 0.5f, 0), typeof(GUIText)).GetComponent<GUIText>();
		guiScript.matchScoreTextPlayer = Make("MatchScorePlayer", legacyGUI, new Vector3(0.4f, 0.5f, 0), typeof(GUIText)).GetComponent<GUIText>();
		guiScript.matchScoreTextOpponent = Make("MatchScoreOpponent", legacyGUI, new Vector3(0.6f, 0.5f, 0), typeof(GUIText)).GetComponent<GUIText>();
		guiScript.matchScoreTextTitle = Make("MatchScoreTitle", legacyGUI, new Vector3(0.5f, 0.6f, 0), typeof(GUIText)).GetComponent<GUIText>();
		guiScript.refereeIndicator = Make("RefereeIndicator", legacyGUI, Vector3.zero, typeof(GUITexture)).transform;
		// Fills indices 0 to 10 of GUIScript's own positionIndicator array, one indicator per
		// player.
		for(int i = 0; i < 11; i++)
		{
			guiScript.positionIndicator[i] = Make("Indicator" + i, legacyGUI, Vector3.zero, typeof(GUITexture)).transform;
		}
		guiScript.matchInfoMaterial = Mat("MatchInfo");
		guiScript.matchInfoTransform = Shape("MatchInfo", null, new Vector3(0, 0.3f, 0), guiScript.matchInfoMaterial).transform;
		guiScript.refereeArrowTransform = Shape("RefereeArrow", null, new Vector3(100, 150, 0)).transform;
		guiScript.gethimMaterial = Mat("GetHim");
		guiScript.gethimTransform = Shape("GetHim", null, Vector3.zero, guiScript.gethimMaterial, false).transform;
		guiScript.pointsMaterial = Many("Points", 2, Mat);
		guiScript.pointsPrefab = Engine.KeepAsPrefab(Shape("Points", null, Vector3.zero));
		// Ten colours running from blue toward red: i = 0 gives (0, 0.4, 1), i = 3 gives (0.3,
		// 0.4, 0.7), and i = 9 gives (0.9, 0.4, 0.1).
		guiScript.opponentColors = new Color[10];
		for(int i = 0; i < 10; i++)
		{
			guiScript.opponentColors[i] = new Color(0.1f * i, 0.4f, 1 - 0.1f * i);
		}
		game.guiScript = guiScript;
		tokens.guiScript = guiScript;

		BuildCanvas(game, powerupCamera, unlockCamera, snapshot);
	}

	static void BuildCanvas(Game game, PowerupCamera powerupCamera, PowerupUnlockCamera unlockCamera, Snapshot snapshot)
	{
		// The canvas is 1920 by 1080, the same as the scaler's reference resolution. ScoreGUI,
		// GUIOptions and MatchFinishedPane all live on it, and Device finds it as the scene's
		// single Canvas.
		GameObject canvas = UI("Canvas", null, 960, 540, 1920, 1080, typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
		canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
		ScoreGUI scoreGUI = canvas.AddComponent<ScoreGUI>();
		GUIOptions options = canvas.AddComponent<GUIOptions>();
		MatchFinishedPane pane = canvas.AddComponent<MatchFinishedPane>();
		canvas.AddComponent<SafeAreaScaler>();
		// Every pane sits under ScreenRect. Later siblings draw and take raycasts on top, so the
		// build order title, score, options, match pane, dialog sets what covers what.
		Transform screen = UI("ScreenRect", canvas.transform, 0, 0, 1920, 1080).transform;
		screen.tag = "ScreenRect";

		// Title
		Title title = UI("Title", screen, 0, 0, 1920, 1080).AddComponent<Title>();
		// The logo takes no raycasts, so it never hides a button from IsOnTop.
		UI("TitleLogo", title.transform, 0, 250, 900, 250, typeof(Image)).GetComponent<Image>().raycastTarget = false;
		Button("OptionsButton", title.transform, -800, -420, () => options.ToggleOptions(true));
		game.title = title;

		// Score during a match
		scoreGUI.scoreObject = UI("Score", screen, 0, 0, 1920, 1080);
		Transform score = scoreGUI.scoreObject.transform;
		scoreGUI.meScoreBackground = UI("MeScoreBackground", score, -100, 470, 160, 100, typeof(Image)).GetComponent<Image>();
		scoreGUI.meScoreText = Label("MeScoreText", scoreGUI.meScoreBackground.transform, 0, 0, 160, 100);
		scoreGUI.opponentScoreBackground = UI("OpponentScoreBackground", score, 100, 470, 160, 100, typeof(Image)).GetComponent<Image>();
		scoreGUI.opponenScoreText = Label("OpponentScoreText", scoreGUI.opponentScoreBackground.transform, 0, 0, 160, 100);
		// Pause goes through ScoreGUI, not straight to Game.
		Button("PauseButton", score, 860, 460, scoreGUI.TogglePause);
		// The power-up text sits directly under ScreenRect, not under the score panel.
		scoreGUI.powerupText = Label("PowerupText", screen, 0, 80, 900, 120);

		// Options
		GameObject panel = UI("OptionsPanel", screen, 0, 0, 1920, 1080, typeof(Image));
		Transform p = panel.transform;
		options.optionsRectTransform = panel.GetComponent<RectTransform>();
		options.xpText = Label("XPText", p, 0, 400, 800, 100);
		options.difficultyText = Label("DifficultyText", p, 0, 250, 200, 150);
		options.difficultyDownButton = Button("DifficultyDown", p, -300, 250, () => options.ChangeDifficulty(false));
		options.difficultyUpButton = Button("DifficultyUp", p, 300, 250, () => options.ChangeDifficulty(true));
		options.crownImage = UI("CrownImage", p, 0, 100, 200, 100, typeof(Image)).GetComponent<Image>();
		options.nextUnlockText = Label("NextUnlockText", p, 0, 100, 1000, 100);
		options.powerupImage = UI("PowerupImage", p, 0, -20, 1600, 200, typeof(RawImage)).GetComponent<RawImage>();
		options.powerupCamera = powerupCamera;
		string[] toggleNames = { "ShareDataToggle", "SFXToggle", "MusicToggle" };
		Toggle[] toggles = new Toggle[3];
		for(int i = 0; i < 3; i++)
		{
			// Toggles sit at x −600, 0 and 600. Each type is taken from the index, so the order of
			// toggleNames must match the order of ToggleButton.TYPE.
			ToggleButton toggle = Button(toggleNames[i], p, -600 + 600 * i, -200, null).gameObject.AddComponent<ToggleButton>();
			toggle.type = (ToggleButton.TYPE)i;
			toggle.toggleImage = UI("Check", toggle.transform, 0, 0, 100, 100, typeof(Image)).GetComponent<Image>();
			toggle.GetComponent<Button>().onClick.AddListener(toggle.Interact);
			toggles[i] = toggle.gameObject.AddComponent<Toggle>();
		}
		options.toggleShareData = toggles[0];
		options.toggleSFX = toggles[1];
		options.toggleMusic = toggles[2];
		Button("ResetButton", p, -600, -380, options.ResetButton);
		options.removeAdsButton = Button("RemoveAdsButton", p, 0, -380, options.RemoveAdsButtonHandle);
		Button("MoreGamesButton", p, 600, -380, options.MoreGames);
		Button("OptionsCloseButton", p, -800, 420, () => options.ToggleOptions(false));

		// Match finished
		GameObject matchPane = UI("MatchPane", screen, 0, 0, 1920, 1080, typeof(Image));
		Transform m = matchPane.transform;
		// Inactive until MatchFinishedPane shows it; GameObject.Find skips inactive objects, so
		// Device.Press cannot reach its buttons before then.
		matchPane.SetActive(false);
		pane.paneRectTransform = matchPane.GetComponent<RectTransform>();
		pane.playerScoreBackground = UI("PlayerScoreBackground", m, -200, 350, 300, 200, typeof(Image)).GetComponent<Image>();
		pane.playerScoreText = Label("PlayerScoreText", pane.playerScoreBackground.transform, 0, 0, 300, 200);
		pane.opponentScoreBackground = UI("OpponentScoreBackground", m, 200, 350, 300, 200, typeof(Image)).GetComponent<Image>();
		pane.opponentScoreText = Label("OpponentScoreText", pane.opponentScoreBackground.transform, 0, 0, 300, 200);
		pane.matchTitleText = Label("MatchTitleText", m, 0, 180, 1000, 120);
		pane.xpDetailText = Label("XPDetailText", m, 0, 60, 1000, 120);
		pane.snapShotRawImage = UI("SnapshotImage", m, 0, -150, 960, 360, typeof(RawImage)).GetComponent<RawImage>();
		// The unlock image shares the snapshot image's centre, (0, −150).
		pane.unlockPowerup = UI("UnlockPowerup", m, 0, -150, 360, 360, typeof(RawImage)).GetComponent<RawImage>();
		pane.unlockPowerupText = Label("UnlockPowerupText", m, 0, -360, 1000, 100, "NEW POWER-UP");
		pane.crownImage = UI("CrownImage", m, 0, 60, 200, 100, typeof(Image)).GetComponent<Image>();
		pane.powerupUnlockCamera = unlockCamera;
		pane.snapshot = snapshot;
		game.matchFinishedPane = pane;
		Button("ContinueButton", m, 700, -420, pane.Hide);
		Button("SaveSnapshotButton", m, -700, -420, snapshot.SaveToDevice);

		// Dialog, on top of everything
		Dialog dialog = UI("Dialog", screen, 0, 0, 1920, 1080).AddComponent<Dialog>();
		dialog.backgroundImage = UI("DialogBackground", dialog.transform, 0, 0, 1920, 1080, typeof(Image)).GetComponent<Image>();
		dialog.backgroundImage.gameObject.SetActive(false);
		GameObject dialogPanel = UI("DialogPanel", dialog.transform, 0, 0, 1200, 600, typeof(Image));
		dialog.dialogParent = dialogPanel.transform;
		dialogPanel.SetActive(false);
		dialog.dialogText = Label("DialogText", dialogPanel.transform, 0, 120, 1100, 300);
		// The three dialog buttons each carry a child "Text" label and are found by Press under
		// the names Button1 to Button3.
		dialog.button1 = Button("Button1", dialogPanel.transform, -350, -200, dialog.HitButton1, true);
		dialog.button2 = Button("Button2", dialogPanel.transform, 0, -200, dialog.HitButton2, true);
		dialog.button3 = Button("Button3", dialogPanel.transform, 350, -200, dialog.HitButton3, true);
	}
}
