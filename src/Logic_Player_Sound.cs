/*
 * Plays the player's sound effects and voice lines. Init takes the shared voice parameters and
 * loads the voice asset bundle chosen from the character's face id. Every voice call goes through
 * PlayVoice, which works out that bundle path again. Attack and skill voices share one timestamp,
 * so either kind blocks the other for its own interval.
 */
using UnityEngine;
using System.Collections.Generic;

public class Logic_Player_Sound : Logic_Character_Sound
{   
    //連続して再生しないように、設定。再生したらタイマースタート
    private const float ATTACK_VOICE_INTERVAL_TIME = 0.6f;
    /// <summary>
    /// A skill voice needs 1.2 seconds since the last attack or skill voice, while an attack voice
    /// needs 0.6 seconds.
    /// </summary>
    private const float SKILL_VOICE_INTERVAL_TIME = 1.2f;
    private VoiceParameter voice_param;
    private ResourceHolder voice_resouce;
    /// <summary>
    /// Starts at 0, so an attack voice within the first 0.6 seconds of play is skipped.
    /// </summary>
    private float last_play_attack_voice = 0.0f;

    public void LoadVoiceAssetBundle()
    {
        var asset_bundle_path = this.GetVoiceAssetBundlePath ();

	
        Singleton<ResourceManager>.I.Load(
            new List<LoadCommand> { new LoadCommand(asset_bundle_path, 1, false) },
               (holders) =>
		        {                 
                    // A null result leaves the held resource unchanged; the clip lookups below run
                    // either way.
                    if (holders != null)
                    {
                        voice_resouce = holders[asset_bundle_path];
                    }
			
			        VoiceParameter.GetClip(asset_bundle_path, this.voice_param.attack1);
                    VoiceParameter.GetClip(asset_bundle_path, this.voice_param.attack2);
                    VoiceParameter.GetClip(asset_bundle_path, this.voice_param.combo1);
                    VoiceParameter.GetClip(asset_bundle_path, this.voice_param.combo2);
                    VoiceParameter.GetClip(asset_bundle_path, this.voice_param.combo3);
                    VoiceParameter.GetClip(asset_bundle_path, this.voice_param.combo4);
                    VoiceParameter.GetClip(asset_bundle_path, this.voice_param.combo5);
		        }, null, null); 
	}
    
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="chara"> character parameter </param>
    public override void Init (CharacterParameter chara)
    {
        base.Init(chara);

        var voice_bundle_path = this.GetVoiceAssetBundlePath ();
        // voice_param is set before the load because the load callback reads clip names from it.
        this.voice_param = Singleton<Sounds>.I.VoiceParameter;
        this.LoadVoiceAssetBundle();
    }

    public void AttackSE()
    {
        var player = this.Owner as Player;
        if(player != null)
        {
            WeaponParameter.TYPE weapon_type = player.WeaponControl.Parameter.GetWeaponType();
            // Blade and lance use the cut sound, and every other weapon type uses the knuckle
            // sound; an owner that is not a Player plays nothing.
            if( weapon_type == WeaponParameter.TYPE.BLADE ||
                weapon_type == WeaponParameter.TYPE.LANCE)
            {
                this.PlaySE(Parameter.Player_AttackCut);
            }
            else
            {
                this.PlaySE(Parameter.Player_AttackNuckle);
            }
        }
    }

    public void ActivatedSound()
    {
        Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_Activated);

    }

    public void ExchangedSound()
    {
        Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_Exchanged);

        var attack_rubber_state = this.Owner.GetComponent<AttackRubberPullingState> ();
        // The effect sound always plays; the change voice plays only when the rubber-pulling state
        // component exists and it is not its first turn.
        if (attack_rubber_state != null && attack_rubber_state.FirstTurn == false)
        {
            this.PlayVoice( this.voice_param.change);
        }
    }

    /// <summary>
    /// 攻撃用の音声を再生
    /// </summary>
    public void PlayAttackVoice()
    {
        if (Time.time - last_play_attack_voice < ATTACK_VOICE_INTERVAL_TIME)
        {
            return;
        }
	    last_play_attack_voice = Time.time;

        var combo_count = (this.Owner as Player).ComboCounter.ComboCount;
        var combo_kind = combo_count % 4;
        // A combo count of 0 picks attack1 or attack2, since Random.Range(0,2) on ints returns 0
        // or 1. Higher counts cycle by remainder: 1 gives combo3, 3 gives combo5, 4 gives combo2,
        // and 5 gives combo3 again.
        if (combo_count == 0)
        {
            // Logic_Player_AttackRubberPulling
            if(Random.Range(0,2) == 0)
            {
                this.PlayVoice(this.voice_param.attack1);
            }
            else
            {
                this.PlayVoice(this.voice_param.attack2);
            }
        } 
        else
        {
            // Logic_Player_ComboAttackInput
            switch (combo_kind)
            {
	        case 0: this.PlayVoice(this.voice_param.combo2); break;
	        case 1: this.PlayVoice(this.voice_param.combo3); break;
	        case 2: this.PlayVoice(this.voice_param.combo4); break;
	        case 3: this.PlayVoice(this.voice_param.combo5); break;
            }
        }
    }

    /// <summary>
    /// 攻撃時のコンボ発生時に再生する力み・気合などのボイスを演出するための関数
    /// </summary>
    public void PlayComboLinkVoice()
    {
        // No interval check here, so this voice is never blocked by attack or skill voices and
        // does not delay them.
        this.PlayVoice(this.voice_param.combo1);
    }

    /// <summary>
    /// スキルアタック用の音声を再生
    /// </summary>
    public void PlaySkillAttackVoice(bool isHealSkill = false)
    {
        if (Time.time - last_play_attack_voice < SKILL_VOICE_INTERVAL_TIME)
        {
            return;
        }
	    last_play_attack_voice = Time.time;
        // Heal skills pick attack1 or attack2; other skills pick one of five slingshot voices,
        // since Random.Range(0,5) returns 0 to 4.
        if(isHealSkill)
        {
            switch(Random.Range(0,2))
            {
            case 0:
                this.PlayVoice(this.voice_param.attack1);
                break;
            case 1:
                this.PlayVoice(this.voice_param.attack2);
                break;
            default:
                break;
            }   
        }
        else
        {
            switch(Random.Range(0,5))
            {
            case 0:
                this.PlayVoice(this.voice_param.slingshot1);
                break;
            case 1:
                this.PlayVoice(this.voice_param.slingshot2);
                break;
            case 2:
                this.PlayVoice(this.voice_param.slingshot3);
                break;
            case 3:
                this.PlayVoice(this.voice_param.slingshot4);
                break;
            case 4:
                this.PlayVoice(this.voice_param.slingshot5);
                break;
            default:
                break;
            }         
        }      
    }

    private string GetVoiceAssetBundlePath()
    {
        var player = (Player)this.Owner;
        var character_id = player.CharacterGenerator.FaceId;

	    // Unknown face ids fall back to the m1 bundle.
	    switch (character_id)
	    {
	    case "m1": return "voice_m1";
	    case "m2": return "voice_m2";
	    case "m3": return "voice_m3";
	    case "f1": return "voice_f1";
	    case "f2": return "voice_f2";
	    case "f3": return "voice_f3";
	    }
	    return "voice_m1";
    }
    public void PlayVoice(string path)
    {
        // Null or empty clip names are ignored, so an empty entry in the voice parameters plays
        // nothing.
        if (string.IsNullOrEmpty (path))
        {
            return;
        }

        Singleton<Sounds>.I.PlayVoice(GetVoiceAssetBundlePath(), path);

    }

	public void BladeSlingExplosionSound()
	{
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Exprosion);
	}

	void OnDestroy()
	{
        // Drops the reference to the loaded voice resource when the component is destroyed.
        this.voice_resouce = null;
	}
}
