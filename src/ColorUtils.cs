/*
 * Converts a Color to an RGBA float array and back.
 */
using UnityEngine;

public static class ColorUtils
{
    public static float[] ToArray(this Color color)
    {
        return new float[] { color.r, color.g, color.b, color.a };
    }

    public static Color CreateFromArray(float[] array)
    {
        // Three values get alpha 1, four are used as RGBA, and any other length throws.
        if(array.Length == 3)
        {
            return new Color(array[0], array[1], array[2], 1);
        }
        if(array.Length == 4)
        {
            return new Color(array[0], array[1], array[2], array[3]);
        }
        throw new System.InvalidOperationException();
    }
}
