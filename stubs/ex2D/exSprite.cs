// Stand-in for the ex2D sprite kit's sprite: holds the atlas, element index, colour and size.
using UnityEngine;

public class exSprite : exSpriteBase
{
    public exAtlas atlas;
    public int index = -1;
    public Color color = Color.white;
    public bool customSize;

    public void SetSprite(exAtlas atlas, int index, bool useTextureOffset = true)
    {
        this.atlas = atlas;
        this.index = index;
    }
}
