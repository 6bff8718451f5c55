/*
 * Runs the glove's melee combo against one main target as a timed coroutine. It faces the target
 * and picks a normal or special animation from a counter kept per state visit. It then lands two
 * hits, or three on every third attack, each with effects, sound and combo counter updates.
 * Finally it returns control through the completion handler and starts a rebound on the owner.
 * Each hit goes through DealDamage, which builds the attack data and dispatches a damage operation
 * one way for characters and another for stage gimmicks; OnEnter restarts the counter at zero.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class GloveAttackState : WeaponAttackState
{
    /// <summary>
    /// Rebound speeds chosen after the last hit: the faster one when the reflected direction still
    /// points along the original movement, the slower one when it turns back against it.
    /// </summary>
    const float FORWARD_TURNING_REBOUND_SPEED = 16.0f;
    const float BACKWARD_TURNING_REBOUND_SPEED = 10.0f;
    /// <summary>
    /// Used both as the owner's rebound duration and as the target's knockback rebound duration on
    /// knockback hits.
    /// </summary>
    const float KNOCK_BACK_REBOUND_DURATION = 0.8f;

    /// <summary>
    /// Counts attacks since the last OnEnter; every third one is the special attack.
    /// </summary>
    int _attackCount;

    #region interface
    public GloveAttackState()
    {
    }

    #region implement Cs.FSM.BaseState
    public override void OnEnter()
    {
        base.OnEnter();
        _attackCount = 0;
    }
    #endregion

    protected override void Attack
        (
            StageObjectBase mainTarget,
            Vector3 hitNormal,
            System.Action completionHandler
        )
    {
        // hitNormal is passed through so the rebound at the end can reflect the movement direction
        // off the surface that was hit.
        StartCoroutine( _Attack( mainTarget , hitNormal , completionHandler ) );
    }
    #endregion

    #region private method
    IEnumerator _Attack
        (
            StageObjectBase mainTarget,
            Vector3 hitNormal,
            System.Action completionHandler
        )
    {
        // Unity's overloaded bool check also treats a destroyed target as missing; in that case
        // the attack finishes at once and completionHandler is not called.
        if( !mainTarget )
        {
            Debug.LogError( "GloveAttack's main target is null!" , this );
            FinishAttack();
            yield break;
        }
        // The movement direction is captured before any hit changes it, so the rebound at the end
        // reflects the direction the owner arrived with.
        var forward = Owner.Move.MoveDir;

        Owner.CacheAnimator.SetBool( AnimatorHashes.GetHash( "AttackWait" ) , true );
        Owner.CacheAnimator.SetBool( AnimatorHashes.GetHash( "IsMoving" ) , true );
        Owner.CacheAnimator.SetBool( AnimatorHashes.GetHash( "Attack" ) , true );
        NotifyAttackMotionStart();

        // Y is set to the owner's so LookAt only yaws the owner; a raised or lowered target would
        // otherwise tilt the body.
        var target_pos_xz = new Vector3( mainTarget.CacheTrans.position.x , Owner.CacheTrans.position.y , mainTarget.CacheTrans.position.z );
        Owner.CacheTrans.LookAt( target_pos_xz );

        // Example: counts 1 and 2 give AttackType 1 with two hits; count 3 gives AttackType 2 with
        // three hits, and so does count 6.
        _attackCount ++;
        var special_attack = ( _attackCount % 3 ) == 0;
        if( special_attack )
        {
            Owner.CacheAnimator.SetInteger( AnimatorHashes.GetHash( "AttackType" ) , 2 );
        }
        else
        {
            Owner.CacheAnimator.SetInteger( AnimatorHashes.GetHash( "AttackType" ) , 1 );
        }

        Owner.CacheAnimator.SetBool( AnimatorHashes.GetHash( "Attack" ) , true );

        PlayAttackVoice();

        yield return new WaitForSeconds( 0.1f );
        // Sampled once after the 0.1 s wind-up; every later glove level effect plays at this spot
        // even if the target moves or is destroyed.
        var hit_position = mainTarget.CacheTrans.position;

        // 最初のヒット
        DealDamage( mainTarget ,  false );
        // Holds the combo count from before the latest increment so the HUD can animate from it to
        // the current count.
        int prevComboCount = 0;

        if( EffectPlayer )
        {
            EffectPlayer.PlayEffectOneShot( GetGloveAttackEffectID(WeaponSettings.WeaponLevel) , hit_position );
        }

        if( ComboCounter )
        {
            prevComboCount = ComboCounter.ComboCount;
            ComboCounter.AddComboCount( 1 );
        }

        // プレイヤーの攻撃ヒット音再生
        Sounds.I.PlayBattleSE( Sounds.I.BattleSE.Player_AttackNuckle );

        // カメラがターゲットの動きについていくように最初に対象を設定
        Owner.CameraController.SetTargets( new StageObjectBase[]{ mainTarget } );

        if( ComboCounter )
        {
            GUIManager.GetMenu<Menu_FaceInGame>().HitCountEffect
                (
                    prevComboCount ,
                    ComboCounter.ComboCount
                );
        }

        yield return new WaitForSeconds( 0.15f );

        // 2回目、もしくはspecialAttackなら3回目
        if( special_attack )
        {
            // On a special attack the second hit carries no knockback, so the target stays in
            // reach for the third; otherwise this last hit knocks back.
            DealDamage( mainTarget , false );
        }
        else
        {
            DealDamage( mainTarget , true );
        }
        
        // プレイヤーの方向を設定
        if( mainTarget )
        {
            // Checked again because the target may have been destroyed during the waits.
            Owner.Move.MoveDir = StageObjectUtils.DirectionForTarget( Owner , mainTarget );
        }
        
        if( EffectPlayer )
        {
            EffectPlayer.PlayEffectOneShot( GetGloveAttackEffectID(WeaponSettings.WeaponLevel) , hit_position );
        }
        
        // コンボカウンタの第一カウント加算
        if( ComboCounter )
        {
            prevComboCount = ComboCounter.ComboCount;
            ComboCounter.AddComboCount( 1 );
        }
        
        // プレイヤーの攻撃ヒット音再生
        Sounds.I.PlayBattleSE( Sounds.I.BattleSE.Player_AttackNuckle );
        
        // specialAttackなら
        if( special_attack )
        {
            yield return new WaitForSeconds( 0.25f );

            DealDamage( mainTarget , true );
            
            if( EffectPlayer )
            {
                EffectPlayer.PlayEffectOneShot( GetGloveAttackEffectID(WeaponSettings.WeaponLevel) , hit_position );
            }
            
            // コンボカウンタの第二カウント加算
            if( ComboCounter )
            {
                prevComboCount = ComboCounter.ComboCount;
                ComboCounter.AddComboCount( 1 );
            }
            
            // プレイヤーの攻撃ヒット音再生
            Sounds.I.PlayBattleSE( Sounds.I.BattleSE.Player_AttackNuckle );
        }

        // After a special attack this shows only the step added by the third hit, since
        // prevComboCount was taken just before it.
        if( ComboCounter )
        {
            GUIManager.GetMenu<Menu_FaceInGame>().HitCountEffect
                (
                    prevComboCount ,
                    ComboCounter.ComboCount
                );
        }

        Owner.CacheAnimator.SetBool( AnimatorHashes.GetHash( "Attack" ) , false );

        NotifyAttackMotionEnd();
        // completionHandler runs after the motion end is reported and before the rebound is
        // issued.
        completionHandler();

        // The hit normal is flattened onto the XZ plane so the reflected direction stays
        // horizontal.
        var hitnormal_xz = new Vector3( hitNormal.x , 0 , hitNormal.z );
        var dir = Owner.CalculateReflectedDirection (forward , hitnormal_xz, mainTarget);
        // Example: moving along +X and reflected to -X gives a dot product of -1, so the owner
        // rebounds backward at speed 10; a reflection that keeps some +X component gives a
        // positive dot and speed 16.
        var rebounds_backward = Vector3.Dot( forward , dir ) < 0;
        var speed = rebounds_backward ? BACKWARD_TURNING_REBOUND_SPEED : FORWARD_TURNING_REBOUND_SPEED;

        var sync = new SyncTransformOperation( Owner.CacheTrans );
        var knock_back_rebound = new PlayerStartKnockBackReboundOperation()
        {
            NewDirection = dir,
            NewSpeed = speed,
            Duration = KNOCK_BACK_REBOUND_DURATION,
            ReboundsBackward = rebounds_backward,
        };

        Owner.Operator.ExecuteOperations( new Operation[]{ sync , knock_back_rebound } );
    }

    static WeaponAttackEffectID GetGloveAttackEffectID( WeaponLevel weaponLevel )
    {
        // Any level not listed falls through to the default and uses the level 1 effect.
        switch( weaponLevel )
        {
            default :
            case WeaponLevel.Low :
                return WeaponAttackEffectID.GloveAttackLevel1;
                
            case WeaponLevel.Middle :
                return WeaponAttackEffectID.GloveAttackLevel2;
                
            case WeaponLevel.High :
                return WeaponAttackEffectID.GloveAttackLevel3;
        }
    }

    /// <summary>
    /// Does nothing if the target is gone. The damage is the owner's first attack power rounded to
    /// an int, with the Blow attribute and the owner's facing as direction. Sub attack infos from
    /// CreateSubAttackInfoList go to characters and drive their attribute effect.
    /// </summary>
    void DealDamage( StageObjectBase mainTarget, bool knockBack )
    {
        if( !mainTarget )
        {
            return;
        }
        
        AttackInfo atkInfo = new AttackInfo()
        {
            Attack = Mathf.RoundToInt( Owner.GetStats().AttackPowers[ 0 ] ),
            Direction = Owner.CacheTrans.forward,
            Attributes = AttackAttributes.Blow,
        };
        
        var subInfos = CreateSubAttackInfoList();

        if( mainTarget is CharacterBase )
        {
            var target = ( CharacterBase )mainTarget;

            // ダメージChara
            float knockbackVelocity = knockBack ? 3.0f : 0.0f;
            // Knockback hits push at velocity 3 for 0.8 s; other hits pass zero for both.
            float knockBackReboundDuration = knockBack ? KNOCK_BACK_REBOUND_DURATION : 0;
            
            DirectDamageOperation damage = Owner.CreateDamageOperation(
                                                                     mainTarget,
                                                                     atkInfo,
                                                                     DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE,
                                                                     knockbackVelocity,
                                                                     knockBackReboundDuration,
                                                                     subInfos.ToArray()
                                                                 );
            
            target.Operator.ExecuteOperations( new Operation[]{ damage } );
            
            // 属性効果
            PlayAttrEffect( subInfos, target );
        }
        else if( mainTarget is StageGimmickBase )
        {
            var target = ( StageGimmickBase )mainTarget;
            
            // メインターゲットはBrokenまでもっていかない限りはダメージ表示しない。
            long finalDamage = target.DamageWithAttack( Owner , System.Convert.ToInt32( atkInfo.Attack ) , true );
            // For gimmicks the damage is first computed by DamageWithAttack, and its returned
            // value is what the damage operation carries; sub attack infos are not applied here.
            GimmickDamageOperation damageOperation = target.CreateaDamageOperation( Owner , finalDamage );
            target.Operator.ExecuteOperations( new Operation[]{ damageOperation } );
        }

        // エフェクトはどんな種類のオブジェクトにも適用
        if( EffectPlayer )
        {
            // The hit effects play at the target's position plus a random offset built from a
            // unit-sphere point projected with Vector3.up as the plane normal, so repeated hits
            // scatter around the target.
            var hit_position = mainTarget.CacheTrans.position + Vector3Utils.ProjectOnPlane( Random.onUnitSphere * 1f , Vector3.up );
            EffectPlayer.PlayEffectOneShot( WeaponAttackEffectID.GloveHit , hit_position );
            EffectPlayer.PlayEffectOneShot( WeaponAttackEffectID.GloveHitMoji , hit_position );
        }
    }
    #endregion
}
