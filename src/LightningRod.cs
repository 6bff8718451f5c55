/*
 * A destructible stage gimmick owned by a DarkLightDemon, which it notifies through
 * DrawLightningArea. It shows an HP ring and cannot be knocked back. Every direct hit deals
 * exactly 1 to the base HP and also decrements its own restorable counter m_hp. StageOut sinks the
 * rod and then kills it, and Kill notifies the owner again before removing the object from the
 * stage manager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LightningRod : StageGimmickBase
{
    public const float RADIUS = 0.8f;
    
    // 最大HP
    [RestoreFieldAttribute("rod_maxhp")]
    int m_maxHp = 2;

    // 現在のHP
    [RestoreFieldAttribute("rod_hp")]
    int m_hp = 2;
    
    // ガードが見えているか
    public bool IsShowGuide { get; private set; }
    
    
    // 復帰処理
    public void OnRestored()
    {
        // コライダーを有効化
        base.collider.enabled = true;
        
        // 基底の復帰処理を呼ぶ
        base.OnRestored();
    }
    
    // 飼い主アクセサ
    public DarkLightDemon Owner { get { return (DarkLightDemon)base.Owner; } }
    
    // HP表示タイプ
    protected override bool ShowHPRing 
    { 
        get { return true; } 
    }
    
    // ノックバック可能か
    protected override bool CanKnockBack
    {
        get { return false; }
    }
    
    // 破壊可能か
    protected override bool IsDestroyable
    {
        get { return true; }
    }
    
    
    // 初期化
    public override void Init(CharacterBase owner, GIMMICK_TYPE type, GimmickResource resource)
    {
        // Guide visibility starts on here and is turned off only by StageOut.
        this.IsShowGuide = true;
        
        // 型を渡す
        m_GimmickType = type;
        
        // HPを設定
        this.m_MaxHP = m_maxHp;
        // Copies this class's own counters into the base HP fields before base.Init runs.
        this.m_HP = m_hp;
        
        
        // 共通処理
        base.Init(owner, type, resource);
    }
    
    // 通常攻撃によるダメージ
    public override long DamageByDirectDamage(CharacterBase attacker, long damage)
    {  
        // m_hp is counted separately from the base HP. With the default of 2, the second hit
        // notifies the owner, and each further hit notifies it again because the value stays at or
        // below zero.
        --m_hp;
        if( m_hp <= 0 )
        {
            // 親に状態変化を伝える
            var receivers = Owner;
            var rodSelf = new List<LightningRod>(){ this };
            receivers.DrawLightningArea(rodSelf);
        }
        
        // 1固定		
        return base.DamageByDirectDamage(attacker, 1);
    }
    
    // ステージアウトさせる
    public void StageOut(CharacterBase attacker)
    {
        // ガードが見えないように
        IsShowGuide = false;
        
        // オブジェクトを移動
        var Param = new Hashtable()
        {
            {"y", -3.0f},
            {"time", 0.2f},
            {"easetype", iTween.EaseType.linear},
            {"oncomplete", new Action(()=>
                {
                    Kill(attacker);
                })
            },
        };
        // Moves the rod to y = -3 over 0.2 s with linear easing, and the completion callback then
        // calls Kill with the same attacker.
        iTween.MoveTo(gameObject, Param);
    }
    
    
    // 死亡処理
    public override void Kill(CharacterBase attacker)
    {
        // 親に状態変化を伝える
        var receivers = Owner;
        var rodSelf = new List<LightningRod>(){ this };
        // Owner is a direct cast of base.Owner, so an owner of any other type makes this cast
        // throw.
        receivers.DrawLightningArea(rodSelf);
        
        // 基底の処理を呼ぶ
        base.Kill(attacker);
        
        // Object削除
        StageObjectManager.I.RemoveStageObject( this ) ;
    }
}
