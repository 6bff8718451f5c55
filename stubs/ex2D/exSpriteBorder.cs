// Stand-in for the ex2D sprite kit's nine-sliced border sprite: holds its border setting, atlas,
// element index and colour.
using UnityEngine;

public class exSpriteBorder : exSpriteBase
{
    public exGUIBorder guiBorder;
    public exAtlas atlas;
    public int index = -1;
    public Color color = Color.white;

    public void SetBorder(exGUIBorder guiBorder, exAtlas atlas, int index)
    {
        this.guiBorder = guiBorder;
        this.atlas = atlas;
        this.index = index;
    }
}

// The kit's border setting: the edge widths that are not stretched.
public class exGUIBorder : ScriptableObject
{
    public RectOffset border = new RectOffset();
}
