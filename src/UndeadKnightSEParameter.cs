/*
 * Declares the UndeadKnight destroy sound under the UndeadKnight character name.
 */
using UnityEngine;

public class UndeadKnightSEParameter : AssetBundleSEParameter
{
    public string UndeadKnight_Destroy;

    public override string CHARA_NAME
    {
        get { return "UndeadKnight"; }
    }
}
