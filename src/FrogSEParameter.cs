/*
 * CHARA_NAME always returns "Frog". The four Frog_-prefixed string fields carry no logic.
 */
using UnityEngine;

public class FrogSEParameter : AssetBundleSEParameter
{
    public override string CHARA_NAME
    {
        get
        {
            return "Frog";
        }
    }

    public string Frog_Idle;
    public string Frog_Damage;
    public string Frog_Die;
    public string Frog_Eat;
}
