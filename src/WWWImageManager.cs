using UnityEngine;

/// <summary>
/// image_path defaults to null, so handlers must accept a missing path.
/// </summary>
public delegate void ImageSuccess ( Texture2D texture, string image_path = null );
public delegate void ImageFail ( WWW www );
