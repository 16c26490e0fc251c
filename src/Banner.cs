using UnityEngine;
using System;

public class Banner : DalnomexButtonBase
{
    [SerializeField]
    UITexture _texture;

    protected override bool isPressChangeColor { get { return false; } }

    /// <summary>
    /// A null onClick clears the earlier handler, so a recycled cell never runs another banner's.
    /// </summary>
    public void SetParam(int index, Texture2D texture, int imageWidth, int imageHeight, Action<int> onClick = null) {
        _texture.mainTexture = texture;
        _texture.width = imageWidth;
        _texture.height = imageHeight;
        if (onClick != null) {
            // The index is captured so the callback receives the banner's own element index.
            _onClick = () => onClick(index);
        } else {
            _onClick = null;
        }
    }
}
