/*
 * CHARA_NAME always returns "Mimic". The six string fields have no prefix, and Closed_Damage sits
 * beside Damage.
 */
using UnityEngine;

public class MimicSEParameter : AssetBundleSEParameter
{
    public override string CHARA_NAME
    {
        get
        {
            return "Mimic";
        }
    }

    public string Damage;
    public string Closed_Damage;
    public string Attack;
    public string Open;
    public string Close;
    public string Die;
}
