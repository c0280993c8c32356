/*
 * Once at start, rescales every legacy GUITexture horizontally for screens whose aspect differs
 * from 1.5, and shifts GUITexture and GUIText positions horizontally around the screen center,
 * leaving objects on layer 13 in place.
 */
using UnityEngine;
using System.Xml.Serialization;

public class GUIScaler : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
    	ScaleGUITextures();
    }

    void ScaleGUITextures()
    {
    	GUITexture[] textures = FindObjectsOfType(typeof(GUITexture)) as GUITexture[];
    	float defaultAspect = 1.5f;
    	
    	// For 1920x1080 the aspect is 1.778, so scale = 1.5 / 1.778 ≈ 0.844.
    	float scale = defaultAspect / ((float) Screen.width / (float) Screen.height);    	

    	Vector3 scaleVector = new Vector3(scale, 1, 1);
    	
    	Vector3 originVectorCenter = new Vector3(0.5f, 0.5f, 0);
    	// originDistance * scale equals 1 - scale (≈ 0.156 for 1920x1080), so subtracting below
    	// multiplies each x offset from 0.5 by scale while y and z stay put.
    	float originDistance = ((float) Screen.width / (float) Screen.height) / defaultAspect - 1;
    	Vector3 originPos = new Vector3(originDistance * scale, 0, 0);

    	for(int i = 0; i < textures.Length; ++i)
    	{
    		textures[i].transform.localScale = Vector3.Scale(textures[i].transform.localScale, scaleVector);
    		if(textures[i].gameObject.layer != 13)
    		{
    			textures[i].transform.position -= Vector3.Scale(textures[i].transform.position - originVectorCenter, originPos);
    		}
		}
    	
    	GUIText[] texts = FindObjectsOfType(typeof(GUIText)) as GUIText[];
    	for(int i = 0; i < texts.Length; ++i)
    	{
    		if(texts[i].gameObject.layer != 13)
    		{    			
    			texts[i].transform.position -= Vector3.Scale(texts[i].transform.position - originVectorCenter, originPos);
    		}
    	}
    }
}
