/*
 * CHARA_NAME always returns "Minotaur". The six Minotaur_-prefixed string fields are plain data
 * with no logic attached.
 */
using UnityEngine;

public class MinotaurSEParameter : AssetBundleSEParameter
{
    public override string CHARA_NAME
    {
        get
        {
            return "Minotaur";
        }
    }

    public string Minotaur_Idle;
    public string Minotaur_Damage;
    public string Minotaur_Die;
    public string Minotaur_Attack;
    public string Minotaur_Hit;
    public string Minotaur_Rage;
}
