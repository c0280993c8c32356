using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandIn;
using Object = UnityEngine.Object;

/// <summary>
/// The phone as a person uses it: touches on the field, button presses, waiting and looking. The
/// program reads these as commands from standard input; the tests call them directly.
/// </summary>
public class Device
{
	/// <summary>
	/// Starts the game as the phone does: the scenes registered and "Intro" loaded.
	/// </summary>
	public static Device Launch(int seed)
	{
		UnityEngine.Random.InitState(seed);
		Scenes.Register();
		Engine.LoadScene("Intro");
		return new Device();
	}

	public void Wait(float seconds)
	{
		for(int i = 0; i < Mathf.RoundToInt(seconds / Engine.FrameSeconds); i++)
		{
			Engine.Frame();
		}
	}

	/// <summary>
	/// Touches the screen where the field point (x, 0, z) shows, for one frame.
	/// </summary>
	public void Tap(float x, float z)
	{
		Hold(x, z, 0);
	}

	public void Hold(float x, float z, float seconds)
	{
		if(Camera.main == null)
		{
			Debug.Log("The field is not shown yet.");
			return;
		}
		Vector3 screenPoint = Camera.main.WorldToScreenPoint(new Vector3(x, 0, z));
		if(!new Rect(0, 0, Screen.width, Screen.height).Contains(screenPoint))
		{
			Debug.Log("The point " + x + " " + z + " is not on the screen.");
			return;
		}
		Input.Press(screenPoint);
		Engine.Frame();
		Wait(seconds);
		Input.Release();
		Engine.Frame();
	}

	/// <summary>
	/// Clicks the shown, uncovered button whose object has that name; false when there is none.
	/// </summary>
	public bool Press(string name)
	{
		GameObject g = GameObject.Find(name);
		Button button = g == null ? null : g.GetComponent<Button>();
		if(button == null || !IsOnTop(button.transform))
		{
			Debug.Log("No button " + name + " is shown.");
			return false;
		}
		if(!button.interactable)
		{
			Debug.Log("Button " + name + " is disabled.");
			return false;
		}
		Input.Press(button.transform.position);
		Engine.Frame();
		button.onClick.Invoke();
		Input.Release();
		Engine.Frame();
		return true;
	}

	static bool IsOnTop(Transform button)
	{
		Canvas canvas = Object.FindObjectOfType<Canvas>();
		GraphicRaycaster raycaster = Object.FindObjectOfType<GraphicRaycaster>();
		if(canvas == null || !canvas.enabled || raycaster == null)
		{
			return false;
		}
		PointerEventData pointer = new PointerEventData(null);
		pointer.position = button.position;
		var hits = new System.Collections.Generic.List<RaycastResult>();
		raycaster.Raycast(pointer, hits);
		for(Transform t = hits.Count > 0 ? hits[0].gameObject.transform : null; t != null; t = t.parent)
		{
			if(t == button)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// What a person sees: the shown texts, and where the ball, referee, players, opponents,
	/// power-up and tokens are on the field.
	/// </summary>
	public string Look()
	{
		StringBuilder s = new StringBuilder();
		Canvas canvas = Object.FindObjectOfType<Canvas>();
		// Nothing is shown before "Main" has loaded.
		if(canvas == null)
		{
			return string.Empty;
		}
		foreach(Text t in Object.FindObjectsOfType<Text>())
		{
			if(t.enabled && canvas.enabled && t.text.Length > 0)
			{
				s.AppendLine(t.name + ": " + t.text);
			}
		}
		foreach(GUIText t in Object.FindObjectsOfType<GUIText>())
		{
			if(t.enabled && t.text.Length > 0)
			{
				s.AppendLine(t.name + ": " + t.text);
			}
		}
		foreach(string name in new[] { "Ball", "Referee" }.Concat(Enumerable.Range(0, 11).Select(i => "Player" + i)))
		{
			Where(s, name, GameObject.Find(name).transform);
		}
		foreach(Opponent o in Object.FindObjectsOfType<Opponent>())
		{
			if(o.GetComponent<Renderer>().enabled && OnField(o.transform))
			{
				Where(s, "Opponent" + o.name, o.transform);
			}
		}
		foreach(PowerUp p in Object.FindObjectsOfType<PowerUp>())
		{
			if(p.GetComponent<Collider>().enabled)
			{
				Where(s, "Power-up " + p.name, p.transform);
			}
		}
		foreach(Collider c in Object.FindObjectsOfType<Collider>())
		{
			if(c.gameObject.layer == 18 && OnField(c.transform))
			{
				Where(s, "Token" + c.name, c.transform);
			}
		}
		return s.ToString();
	}

	static bool OnField(Transform t)
	{
		return Mathf.Max(Math.Abs(t.position.x), Math.Abs(t.position.z)) < 50;
	}

	static void Where(StringBuilder s, string name, Transform t)
	{
		s.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} {1:F2} {2:F2}", name, t.position.x, t.position.z));
	}

	/// <summary>
	/// Runs one command: tap X Z, hold X Z S, press NAME, wait S or look.
	/// </summary>
	public void Run(string line)
	{
		string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if(w.Length == 0)
		{
			return;
		}
		try
		{
			switch(w[0])
			{
				case "tap": Tap(Number(w[1]), Number(w[2])); break;
				case "hold": Hold(Number(w[1]), Number(w[2]), Number(w[3])); break;
				case "press": Press(w[1]); break;
				case "wait": Wait(Number(w[1])); break;
				case "look": Console.Write(Look()); break;
				default: Console.WriteLine("Unknown command: " + line); break;
			}
		}
		catch(Exception e) when(e is FormatException || e is IndexOutOfRangeException)
		{
			Console.WriteLine("Commands: tap X Z | hold X Z S | press NAME | wait S | look");
		}
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}
}
