#region Header
/**
 * RendererMediaPlayerController.cs
 * Renderer用MediaPlayerController
 */
#endregion
using UnityEngine;
using RenderHeads.Media.AVProVideo;

[RequireComponent(typeof(Renderer))]
public class RendererMediaPlayerController : MediaPlayerController
{
    #region Unity Field
    private Renderer _renderer;
    #endregion

    #region Unity Property
    /// <summary>
    /// The Renderer is fetched once and cached; RequireComponent ensures one is present.
    /// </summary>
    private Renderer render
    {
        get
        {
            if (_renderer == null)
            {
                _renderer = GetComponent<Renderer>();
            }
            return _renderer;
        }
    }
    #endregion

    #region Function
    protected override void OnUpdateTexture(IMediaProducer producer, Texture texture)
    {
        // A y scale of -1 with a y offset of 1 maps v to 1 - v, which flips the frame; otherwise
        // the identity scale and offset are restored.
        if (producer.RequiresVerticalFlip())
        {
            render.material.mainTextureScale = new Vector2(1f, -1f);
            render.material.mainTextureOffset = new Vector2(0f, 1f);
        }
        else
        {
            render.material.mainTextureScale = new Vector2(1f, 1f);
            render.material.mainTextureOffset = new Vector2(0f, 0f);
        }
        // Renderer.material is this renderer's own material instance, so changes here do not
        // affect other renderers that share the original material.
        render.material.mainTexture = texture;
    }
    #endregion
}
