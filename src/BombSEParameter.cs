/*
 * CHARA_NAME always returns "Bomb". The three Bomb_ string fields hold no logic.
 */
using UnityEngine;

public class BombSEParameter : AssetBundleSEParameter
{
    public override string CHARA_NAME
    {
        get
        {
            return "Bomb";
        }
    }

    public string Bomb_Idle;
    public string Bomb_Charge;
    public string Bomb_Die;
}
