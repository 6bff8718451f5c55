/*
 * CHARA_NAME always returns "Dryard". Six Dryard_ string fields follow, split by a blank line into
 * four and then two.
 */
using UnityEngine;

public class DryardSEParameter : AssetBundleSEParameter
{
    public override string CHARA_NAME
    {
        get
        {
            return "Dryard";
        }
    }

    public string Dryard_Idle;
    public string Dryard_Damage;
    public string Dryard_Die;
    public string Dryard_Attack;

    public string Dryard_Flower;
    public string Dryard_Recall;
}
