#region Header
/**
 * NGUIMediaPlayerController.cs
 * NGUI用MediaPlayerController
 */
#endregion
using UnityEngine;
using RenderHeads.Media.AVProVideo;

[RequireComponent(typeof(UITexture))]
public class NGUIMediaPlayerController : MediaPlayerController
{
    #region Unity Field
    private UITexture _image;
    #endregion

    #region Unity Property
    /// <summary>
    /// The UITexture is fetched once and cached; RequireComponent ensures one is present.
    /// </summary>
    private UITexture image
    {
        get
        {
            if (_image == null)
            {
                _image = GetComponent<UITexture>();
            }
            return _image;
        }
    }
    #endregion

    #region Function
    protected override void OnUpdateTexture(IMediaProducer producer, Texture texture)
    {
        // Called every frame from the base Update. The flip is set only when the producer reports
        // flipped output, and the frame is always assigned.
        if (producer.RequiresVerticalFlip())
        {
            image.flip = UIBasicSprite.Flip.Vertically;
        }

        image.mainTexture = texture;
    }
    #endregion
}
