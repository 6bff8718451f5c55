/*
 * CHARA_NAME always returns "DarkLightDemon". The eight DarkLightDemon_ string fields are grouped
 * by blank lines into sets of two, three and three, and they hold no logic.
 */
using UnityEngine;

public class DarkLightDemonSEParameter : AssetBundleSEParameter
{
    public override string CHARA_NAME
    {
        get
        {
            return "DarkLightDemon";
        }
    }

    public string DarkLightDemon_Charge;
    public string DarkLightDemon_EnergyBall;

    public string DarkLightDemon_Blast;
    public string DarkLightDemon_StunBall;
    public string DarkLightDemon_Scatter;

    public string DarkLightDemon_SummonPiller;
    public string DarkLightDemon_Lihgtning;
    public string DarkLightDemon_Reflesh;
}
