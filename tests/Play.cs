using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh launch for each test as the program starts it: new engine and domain, PlayerPrefs in a
/// temporary folder, "Intro" played through. The game's log is kept; after each test no callback
/// may have thrown.
/// </summary>
public abstract class Play : IDisposable
{
	protected Device device;
	protected readonly string dataPath = Directory.CreateTempSubdirectory().FullName;
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected string Log => output.ToString();

	/// <summary>Saved settings as a player who answered the data question and finished the tutorial.</summary>
	protected static string Prefs(int maxDifficulty = 0, int selected = 0, int tutorialStep = 4, int npa = 1) =>
		$"dataInit=1\ndataMusicOn=1\ndataSFXOn=1\ndataCountSnapshots=1\ndataNPA={npa}\ndataMaxDifficulty={maxDifficulty}\n" +
		$"dataSelectedDifficulty={selected}\ndataTutorialStep={tutorialStep}\n";

	protected Device Launch(string prefs = null, int seed = 1, float wait = 4)
	{
		Console.SetOut(output);
		Engine.Reset();
		Engine.ReloadDomain(typeof(Game).Assembly);
		Engine.DataPath = dataPath;
		if(prefs != null) File.WriteAllText(Path.Combine(dataPath, "PlayerPrefs.txt"), prefs);
		device = Device.Launch(seed);
		device.Wait(wait);
		return device;
	}

	protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
	protected static Game Game => Find<Game>();
	protected static Ball Ball => Find<Ball>();
	protected static Transform Get(string name) => GameObject.Find(name).transform;
	protected static Vector3 Pos(string name) => Get(name).position;
	protected static string Text(string name) => Get(name).GetComponent<Text>().text;
	protected static AudioSource Source(int i) => Find<SoundAndAnimation>().GetComponents<AudioSource>()[i];
	protected static bool Shown(string name) => GameObject.Find(name) != null;

	protected static object Field(object o, string name)
	{
		for(Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if(f != null) return f.GetValue(o);
		}
		throw new MissingFieldException(name);
	}

	protected static void SetField(object o, string name, object value) =>
		o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);

	protected static Opponent[] ActiveOpponents() =>
		UnityEngine.Object.FindObjectsOfType<Opponent>().Where(o => o.GetComponent<Collider>().enabled && o.transform.position.x < 50).ToArray();

	/// <summary>Starts a match from the title and gives the players a moment.</summary>
	protected void StartMatch()
	{
		device.Tap(0, 0);
		device.Wait(0.5f);
	}

	protected void TapAt(Vector3 p) => device.Tap(p.x, p.z);

	/// <summary>Puts the object just beside the ball and shoots at it.</summary>
	protected void ShootAt(Transform target)
	{
		target.position = Ball.transform.position + new Vector3(0.15f, 0, 0);
		TapAt(target.position);
		device.Wait(0.2f);
	}

	/// <summary>Plays a match from the title: six referee hits.</summary>
	protected void WinMatch()
	{
		StartMatch();
		for(int round = 0; round < 6; round++)
		{
			ShootAt(Get("Referee"));
			device.Wait(2.5f);
		}
		device.Wait(1);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Assert.True(Engine.ExceptionCount == 0, "Callbacks threw:\n" + Log);
		Directory.Delete(dataPath, true);
	}
}
