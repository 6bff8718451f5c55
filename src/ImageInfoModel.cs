/*
 * Image path and version, with scale and offset values.
 */
using System;

[System.Serializable]
public class ImageInfoModel {
  public string imagePath;
  public int imageVersion;
  public float xScale;
  public float yScale;
  public float xOffset;
  public float yOffset;
}
