using UnityEngine;

/// <summary>
/// Inspector holder for a texture; has no behaviour of its own.
/// </summary>
public class TextureAssets : MonoBehaviour
{
    public Texture2D textures;

    // Use this for initialization
    void Start()
    {

    }
}
