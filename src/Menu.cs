/*
 * Keeps one static Menu instance; any later Menu removes its own component at start.
 */
using UnityEngine;
using System.Xml.Serialization;

public class Menu : MonoBehaviour
{
	public static Menu instance;

	void Start()
	{
		if(instance != null)
		{
			Destroy(this);
			return;
		}
		instance = this;
	}
}
