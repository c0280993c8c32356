/*
 * Once at start, scales this object's x by the ratio of 16:9 to the screen aspect, about 1.185 on
 * a 1.5 aspect screen.
 */
using UnityEngine;

public class LegacyGUIScaler : MonoBehaviour
{
	float defaultAspect = 16.0f / 9.0f;
	
	// Use this for initialization
	void Start ()
	{
		float scale = defaultAspect / ((float) Screen.width / (float) Screen.height);
		transform.localScale = Vector3.Scale(transform.localScale, new Vector3(scale, 1.0f, 1.0f));
	}
}
