using UnityEngine;

/// <summary>
/// The title screen. Show hides or shows its graphics, the children; the Title object itself stays
/// active so it can always be found.
/// </summary>
public class Title : MonoBehaviour
{
	public void Show(bool b)
	{
		foreach(Transform child in transform)
		{
			child.gameObject.SetActive(b);
		}
	}
}
