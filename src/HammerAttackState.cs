/*
 * Runs the hammer attack as a chain of coroutines. It starts the swing, waits until the animation
 * reaches its impact point, then damages every opposing stage object inside a sphere in front of
 * the owner, scaling damage by distance from the sphere's center. Before damage is dealt, nearby
 * allied players with a running combo are linked through combo-link operations. A link received by
 * this state through OnComboLink adds a second, wider swing after the first motion ends. Flags
 * reset in OnEnter limit the sequence to one run per state entry, and it ends by reporting the
 * motion end and calling FinishAttack.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class HammerAttackState : WeaponAttackState
{
    /// <summary>
    /// Distance along the owner's facing at which the attack sphere is centered.
    /// </summary>
    const float ATTACK_POINT_OFFSET = 1.5f;

    /// <summary>
    /// Set by OnComboLink and read only after the first swing's motion has fully ended, so a link
    /// arriving any time before then still triggers the second swing.
    /// </summary>
    bool secondAttack;
    /// <summary>
    /// Guards _Attack so repeated Attack calls within one state entry start the sequence only once.
    /// </summary>
    bool already_attacked;
    
    #region interface
    public HammerAttackState()
    {

    }

    #region implement Cs.FSM.BaseState
    public override void OnEnter()
    {
        // Both flags are cleared on each entry so a link or attack from an earlier visit does not
        // carry over.
        already_attacked = false;
        secondAttack = false;
        base.OnEnter();
    }
    #endregion

    #endregion

    #region private method
    /// <summary>
    /// Base sphere radius per weapon level; unlisted levels fall through to the Low value of 4.
    /// </summary>
    static float GetAttackRadius( WeaponLevel weaponLevel )
    {
        switch( weaponLevel )
        {
            default :
            case WeaponLevel.Low :
                return 4f;
                
            case WeaponLevel.Middle :
                return 4.5f;
                
            case WeaponLevel.High :
                return 5f;
        }
    }

    protected override void OnComboLink(){
        secondAttack = true;
        base.OnComboLink();
    }
    
    #region override CharacterActionState
    protected override void Attack
        (
            StageObjectBase mainTarget,
            Vector3 hitNormal,
            Action completionHandler
        )
    {
        // The hit normal is ignored; the hammer's area comes from the owner's position and facing
        // instead.
        StartCoroutine( _Attack( mainTarget , completionHandler ) );
    }
    
    protected override void OnRunningStop()
    {
        // Sends a transform sync, a stop and an attack start together in that order, turning the
        // end of running into the start of an attack.
        var sync = new SyncTransformOperation( Owner.CacheTrans );
        var stop = new PlayerStopOperation();
        var start = new PlayerStartAttackOperation();

        Owner.Operator.ExecuteOperations( new Operation[]{ sync , stop , start } );
    }
    #endregion

    IEnumerator WaitForEndOfFrameAndOffMotion( string motion_flag , string motion_tag )
    {
        // モーションが終わったら終了
        yield return UnityUtils.WaitUntil
            (
                this , 
                () =>
                {
                    // Polls layer 0 each frame; the flag is cleared only once the current state
                    // carries the given tag and its normalized time has reached 1, so a full pass
                    // of the clip has played.
                    var end_frame = Owner.CacheAnimator.GetCurrentAnimatorStateInfo (0); 
                    return ( end_frame.tagHash == AnimatorHashes.GetHash( motion_tag ) )
                                && ( end_frame.normalizedTime >= 1 );
                } 
            );
        
        Owner.CacheAnimator.SetBool( AnimatorHashes.GetHash( motion_flag ) , false );
    }

    /// <summary>
    /// Hits only active opponents of the owner among the given objects. The combo counter rises by
    /// one per target, the camera follows all of them, and the HUD hit-count effect plays one frame
    /// after the damage is dispatched.
    /// </summary>
    IEnumerator Damage
        (
            StageObjectBase[] hitStageObjects ,
            Sphere attack_spehere
        )
    {
        // プレイヤーの攻撃ヒット音再生
        Sounds.I.PlayBattleSE( Sounds.I.BattleSE.Player_AttackHummer );
        
        StageObjectBase[] targets = StageObjectUtils.Opponents( hitStageObjects , Owner )
                                        .Where( stageObj => stageObj.gameObject.activeInHierarchy )
                                        .ToArray();

        int prevComboCount = 0;
        if( ComboCounter )
        {
            prevComboCount = ComboCounter.ComboCount;
            for( int i = 0 ; i < targets.Length ; i++ )
            {
                ComboCounter.AddComboCount( 1 );
            }
        }
        
        // カメラがターゲットの動きについていくように最初に対象を設定
        Owner.CameraController.SetTargets( targets );
        
        foreach( var target in targets )
        {
            // ダメージを与える
            Vector3 distance = target.CacheTrans.position - attack_spehere.center;
            // The multiplier falls linearly from 1.0 at the sphere center to 0.5 at the radius and
            // stays 0.5 beyond it. Example: radius 4 and a target 2 units away give 1 - 0.5 = 0.5,
            // a multiplier of 0.75, so attack power 100 becomes 75.
            var attackMultiplier = Mathf.Lerp
                (
                    0.5f ,
                    1.0f ,
                    1 - Mathf.Clamp01( distance.magnitude / attack_spehere.radius )
                );

            var sub_attackinfo_list = CreateSubAttackInfoList();
            var attackInfo = new AttackInfo()
            {
                Attack = Mathf.RoundToInt( Owner.GetStats().AttackPowers[ 0 ] * attackMultiplier ),
                Direction = Owner.CacheTrans.forward,
                Attributes = AttackAttributes.Crush,
            };
            
            if( target is CharacterBase )
            {
                var character = ( CharacterBase )target;
                
                // Characters get a Crush attack with knockback velocity 5 and rebound duration
                // 0.8, plus the sub attack infos, which also drive the attribute effect.
                DirectDamageOperation damage = Owner.CreateDamageOperation( 
                                                                        target ,
                                                                        attackInfo ,
                                                                        DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE ,
                                                                        5f ,
                                                                        0.8f ,
                                                                        sub_attackinfo_list.ToArray()
                                                                    );

                character.Operator.ExecuteOperations( new Operation[]{ damage } );

                // 属性効果
                PlayAttrEffect( sub_attackinfo_list , character );
            }
            else if( target is StageGimmickBase )
            {
                var gimmick = ( StageGimmickBase )target;
                
                // Gimmicks receive the scaled damage through DamageWithAttack and a damage
                // operation carrying its result; sub attack infos are not applied to them.
                long final_damage = gimmick.DamageWithAttack( Owner , System.Convert.ToInt32( attackInfo.Attack ) , true );
                GimmickDamageOperation damage = gimmick.CreateaDamageOperation( Owner , final_damage );
                gimmick.Operator.ExecuteOperations( new Operation[]{ damage } );
            }

            // エフェクトはどんな種類のオブジェクトにも適用
            if( EffectPlayer )
            {
                EffectPlayer.PlayEffectOneShot( WeaponAttackEffectID.HammerHit , target.CacheTrans.position );
            }
        }

        yield return null;
        
        if( ComboCounter )
        {
            GUIManager.GetMenu<Menu_FaceInGame>().HitCountEffect
                (
                    prevComboCount ,
                    ComboCounter.ComboCount
                );
        }
    }
    
    /// <summary>
    /// Sets the animator bool, then resumes once the layer-0 state with the given tag has passed
    /// the given fraction of its clip.
    /// </summary>
    IEnumerator StartAttackMotion( string attack_state = "Attack" , string attack_tag = "ATTACK" , float wait_normalized_time = 0.54f )
    {
        // 攻撃開始
        Owner.CacheAnimator.SetBool( AnimatorHashes.GetHash( attack_state ) , true );

        // 攻撃発動時間を待つ
        yield return UnityUtils.WaitUntil
            (
                this , 
                () =>
                {
                    var now = Owner.CacheAnimator.GetCurrentAnimatorStateInfo( 0 );
                    // The modulo keeps only the fraction of the current loop, so a looping clip at
                    // normalized time 1.7 reads as 0.7.
                    return ( now.tagHash == AnimatorHashes.GetHash( attack_tag ) )
                        && ( now.normalizedTime % 1.0f >= wait_normalized_time );
                } 
            );
    }
    
    IEnumerator _Attack( StageObjectBase mainTarget, Action completionHandler )
    {
        if( already_attacked )
        {
            yield break;
        }
        already_attacked = true;

        // 攻撃開始 & 攻撃音再生
        if( EffectPlayer ){
            // The weapon trail runs from the start of the swing until the impact point is reached.
            EffectPlayer.GetLoopedEffect( WeaponAttackEffectID.WeaponTrail ).Begin();
        }

        PlayAttackVoice();

        Owner.CacheAnimator.SetBool( AnimatorHashes.GetHash( "IsMoving" ) , true );
        Owner.CacheAnimator.SetBool( AnimatorHashes.GetHash( "AttackWait" ) , true );
        NotifyAttackMotionStart();
        // The first swing waits until 66% of its clip before building the hit sphere; the second
        // waits until 54%.
        yield return StartCoroutine( StartAttackMotion( "Attack" , "ATTACK" , 0.66f ) );
        
        // The sphere is built at impact time, from the owner's position and facing at that moment.
        var sphere = CreateAttackCollision();
        
        if( EffectPlayer ){
            EffectPlayer.GetLoopedEffect( WeaponAttackEffectID.WeaponTrail ).End();
        }

        if( EffectPlayer ){
            EffectPlayer.PlayEffectOneShot( GetHammerAttackEffectID(WeaponSettings.WeaponLevel) , sphere.center );
            EffectPlayer.PlayEffectOneShot( WeaponAttackEffectID.HammerHitMoji , sphere.center );
        }
        
        // The intersecting objects pass through Existing and Alive. From them, allied players
        // other than the owner that are active and have a ComboCounter with a count of at least 1
        // are picked. One combo-link operation per such player runs on the owner before any damage
        // is dealt.
        var hitStageObjects = StageObjectUtils.Alive(
                                  UnityUtils.Existing(
                                    StageObjectUtils.StageObjectsIntersectsWith( sphere )
                                  )
                               ).ToArray();

        ////////////////////////////////////////////////
        // 連鎖対象者を先にハンマー当たり判定に応じて更新

        // 範囲内の仲間から連鎖対象を抽出
        var otherPlayers = ( from ally in StageObjectUtils.Allies( hitStageObjects , Owner ).OfType<Player>()
                            where ( ally != Owner ) // 自分以外
                               && ( ally.gameObject.activeInHierarchy ) // 活動中であることが前提
                            let comboCounter = ally.GetComponent<ComboCounter>()
                            where ( comboCounter ) // コンボカウンタを持っている
                               && ( comboCounter.ComboCount >= 1 ) // &コンボカウントがある
                            select ally ).ToArray();
        
        // 該当キャラの中から連鎖対象を決定する
        foreach( var player in otherPlayers )
        {
            // 内部でコンボカウントを検査して、該当すれば同期後連鎖を実行
            Owner.Operator.ExecuteOperations(
                new Operation[]
                {
                    new PlayerStartComboLinkOperation()
                    {
                        // Each link carries the owner's current facing and the hit player's Id.
                        NewDirection = Owner.CacheTrans.forward,
                        HitCharaId = player.Id,
                    }
                }
            );
        }
        ////////////////////////////////////////////////

        yield return StartCoroutine( Damage( hitStageObjects , sphere ) );
        
        // 攻撃が終わったら攻撃用フラグを切る (わかりやすいようにコルーチンから呼んでいる)
        yield return StartCoroutine( WaitForEndOfFrameAndOffMotion( "Attack" , "ATTACK" ) );

        if( secondAttack )
        {
            PlayAttackVoice();
   
            yield return StartCoroutine( StartAttackMotion( "secondAttack" , "ATTACK2" , 0.54f) );

            // The second swing uses 1.2 times the level radius, for example 4.8 instead of 4 at
            // Low, centered from the owner's position and facing at its own impact point.
            sphere = CreateAttackCollision( 1.2f );
            hitStageObjects = StageObjectUtils.Alive(
                                    UnityUtils.Existing(
                                        StageObjectUtils.StageObjectsIntersectsWith( sphere )
                                    )
                                ).ToArray();
            
            if( EffectPlayer ){
                EffectPlayer.PlayEffectOneShot( WeaponAttackEffectID.HammerAttackSecondHit , sphere.center );
                EffectPlayer.PlayEffectOneShot( WeaponAttackEffectID.HammerHitMoji , sphere.center );
            }
            
            yield return StartCoroutine( Damage( hitStageObjects , sphere ) );

            // 攻撃が終わったら攻撃用フラグを切る (わかりやすいようにコルーチンから呼んでいる)
            yield return StartCoroutine( WaitForEndOfFrameAndOffMotion( "secondAttack" , "ATTACK2" ) );
        }

        // Reached after one swing, or after two when a combo link arrived; both paths report the
        // motion end before finishing.
        NotifyAttackMotionEnd();
        FinishAttack();
    }

    /// <summary>
    /// rate scales only the radius; the center is always ATTACK_POINT_OFFSET along the owner's
    /// forward.
    /// </summary>
    Sphere CreateAttackCollision( float rate = 1f )
    {
        return new Sphere()
        {
            center = Owner.CacheTrans.position + Owner.CacheTrans.forward * ATTACK_POINT_OFFSET ,
            radius = GetAttackRadius( WeaponSettings.WeaponLevel ) * rate ,
        };
    }

    static WeaponAttackEffectID GetHammerAttackEffectID( WeaponLevel weaponLevel )
    {
        // Unlisted levels fall through to the default and use the level 1 effect.
        switch( weaponLevel )
        {
            default :
            case WeaponLevel.Low :
                return WeaponAttackEffectID.HammerAttackLevel1;
                
            case WeaponLevel.Middle :
                return WeaponAttackEffectID.HammerAttackLevel2;
                
            case WeaponLevel.High :
                return WeaponAttackEffectID.HammerAttackLevel3;
        }
    }
    #endregion
}
