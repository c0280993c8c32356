/*
 * Freezes what this camera shows. The first rendered frame, or the first after a size change, is
 * copied into savedFrame, and that copy is output every frame in place of the live image.
 */
using UnityEngine;

public class TransitionEffect : MonoBehaviour
{
    private RenderTexture savedFrame;
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (savedFrame == null || savedFrame.width != source.width || savedFrame.height != source.height)
        {
            DestroyImmediate(savedFrame);
            savedFrame = new RenderTexture(source.width, source.height, 0);
            savedFrame.hideFlags = HideFlags.HideAndDontSave;
            Graphics.Blit(source, savedFrame);
        }
        Graphics.Blit(savedFrame, destination);
    }

    void OnDestroy()
    {
        DestroyImmediate(savedFrame);
    }
}
