/*
 * Holds sound-effect names as public string fields and resolves one by its field name through
 * reflection, so callers can choose a sound with a runtime string instead of a compiled member
 * access. Its resource base path is fixed to SE.
 */
using System;
using UnityEngine;

public class UISEParameter : SEParameter
{
    public string Error;
    public string Click;
    public string Ok;
    public string Cancel;
    public string TitleStart;
    public string Flash;
    public string Gacha01;
    public string Gacha02;
    public string GouseiCollision;
    public string GouseiMagicalPowder;
    public string GouseiGreatSuccess;
    public string GouseiLevelUp;
    public string GouseiLevelMax;
    public string GouseiEvolve;
    public string GouseiEvolveEnd;
    public string Gacha_Slime;
    public string Gacha_Slime_runstart;
    public string Gacha_Door_Open;
    public string Gacha_Door_Close;
    public string Gacha_WhiteOut;
    public string Gacha_GetLegend;
    public string Gacha_GetSS;
    public string Gacha_GetA;
    public string Recipe_Get;
    public string Recipe_Comp;
    public string Get_Reward;
    public string SellItem;
    public string BalloonUnlock;
    public string DungeonOpen;
    public string EqiupOn;
    public string EqiupOff;
    public string GachaCarBreak;
    public string GachaCarOpen;
    public string RewardNotice;
    public string RewardGet;
    public string LobbyMatching;

    public string m1_try;
    public string m2_try;
    public string m3_try;
    public string f1_try;
    public string f2_try;
    public string f3_try;
    
    public override string RESOURCE_BASE_PATH
    {
        get{ return "SE"; }
    }

    /// <summary>
    /// GetType returns the runtime type, so public fields declared on a subclass are found as well
    /// as the ones here; a name matching no public instance field logs an error and yields an empty
    /// string.
    /// </summary>
    public string GetSEPath(string field_name)
    {
        //ClassのTypeを取得する
        Type objType = this.GetType();
        //指定したFieldInfoを取得する
        System.Reflection.FieldInfo field = objType.GetField(field_name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | // 適切なメンバを取得するために、検索条件を指定する
                                                                          System.Reflection.BindingFlags.GetField | System.Reflection.BindingFlags.SetField);
        
        if (field != null)
        {
            //値を取得する
            return field.GetValue(this) as string;
        }
        else
        {
            // Matching is case-sensitive because IgnoreCase is not among the flags, so "click"
            // does not find the Click field and lands here.
            Debug.LogError("Sound Key Not Found : " + field_name);
            return string.Empty;
        }
    }
}
