/*
 * Runs a charge from the bit into an IronGiant. On entry the body is frozen; with a valid target,
 * the camera dollies over both characters and the charge animation starts. Progress through the
 * animator state tagged CHARGE drives the steps: at 10% the sound plays, and at 15% the follow
 * effect starts. Then, 0.2 s later, a trail flies from the core to the giant's beam root. When the
 * trail arrives, IronGiantChargeOperation runs on the giant, and 0.5 s later the turn ends and the
 * state returns to WAIT. A missing target, or one that is not an IronGiant, ends the turn at once.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class GiantBitChargeState : State<CharacterBase>
{
	public IronGiant Target;

	// 自分
	public GiantBit Owner
	{
		get
		{
			return (GiantBit)base.Owner;
		}
	}

    public override void OnEnter()
    {
        // 動かないように体をロック
        Owner.FreezeRigidbody();
        var target = Target;

        //ターゲット位置にないと蓄積は行われないようにする
        if (target)
        {
            // チャージ
            OnCharge(target);
        }
        else
        {
            // With no target nothing is charged, and the turn simply ends.
            Finish();
        }
    }
    
	void OnCharge( CharacterBase target )
	{
        var giant = target as IronGiant;
        if( giant == null )
        {
            Finish();
            return;
        }

        // The ID is also set here, so IsCharge is true from this point on.
        Owner.MasterTargetSID = giant.StaticID;
		
		//カメラ対象設定
		var targets = new List<CharacterBase>();
		targets.Add( Owner );
		targets.Add( target );
		Owner.CameraController.SetTargets( targets );
		Owner.CameraController.StartDolly();

		Owner.Animation.PlayCharge();

        // チャージ時のコールバックの呼び出し
        UnityUtils.InvokeAfterCoroutine(this, UnityUtils.WaitUntil(this, () =>
        {
            var info = Owner.Animation.AnimatorStateInfo;
			// normalizedTime is the fraction of the state played, so 0.1 fires 10% into the
			// CHARGE-tagged state.
			return info.tagHash == AnimatorHashes.GetHash("CHARGE") && info.normalizedTime >= 0.1f;
        })
        , () => 
        {
            Owner.Sound.PlayCharge();
        }
        );

        UnityUtils.InvokeAfterCoroutine(this, UnityUtils.WaitUntil(this, () => 
        {
            var info = Owner.Animation.AnimatorStateInfo;
			return info.tagHash == AnimatorHashes.GetHash("CHARGE") && info.normalizedTime >= 0.15f;
        }), 
        () => 
        {
			
			Owner.ChargeEffect();

			// エフェクト止まらなくなるのでダメージ発動は遅らせる
			UnityUtils.InvokeAfterSeconds(this, 0.2f, () =>
			{
				ChargeToIronGiant( giant );
			});
        });
    }

	void ChargeToIronGiant( IronGiant _target )
	{
		// 始点
		var start = Owner.GetCoreTrans().position;
        // 終点取得
        var end = _target.GetBeamRoot().position;

		// チャージ用のカーブ設定
		var list = new List<Vector3>();
		list.Add( start );
		list.Add( end );
		// The two control points are the core position and the beam root position, both sampled
		// when the trail starts.
		var curve = new BezierCurve( list.ToArray() );

        // エフェクト
        var effect = Owner.Effect.ActivateEffect(Owner.Effect.Parameter.GiantBit_ChargeTrail,Vector3.zero, false);
		effect.transform.position = start;

		// Travel speed is 10 units per second, so a gap of 25 units takes 2.5 s.
		float time = ( end - start ).magnitude / 10f;

		var tweenParam = new Hashtable();
		tweenParam.Add( "from", 0f );
		tweenParam.Add( "to", 1f );
		tweenParam.Add( "time", time );
		tweenParam.Add( "easetype", iTween.EaseType.linear );
		tweenParam.Add( "onupdate", (System.Action<float>)( (t) => 
		{
			// Maps the tween value, which runs linearly from 0 to 1, onto the curve to place the
			// trail.
			effect.transform.position = curve.Evaluate( t );
		} ) );
		tweenParam.Add( "oncomplete", (System.Action)( () => 
		{
            // これがないと残る
            Owner.Effect.DeactivateEffect(effect);

			// 閃影にチャージ
			_target.Operator.ExecuteOperations( new IronGiantChargeOperation() );

            //行動再開
            UnityUtils.InvokeAfterSeconds(this, 0.5f, () =>
            {
                Finish();
            });
		} ) );

		// The tween is hosted on this state's GameObject.
		iTween.ValueTo( gameObject, tweenParam );
	}
	
	
	/// <summary>
	/// Ends the turn, then returns to WAIT. On leaving, WAIT unfreezes the body only for characters
	/// that can be knocked back.
	/// </summary>
	void Finish()
	{
		Owner.Operator.ExecuteOperations(
            new FinishTurnOperation());
        Owner.State.Change(Logic_Character_State.STATE.WAIT, true);
	}	

	/// <summary>
	/// Stops and refreezes the body and releases the camera, whichever way the state is left.
	/// </summary>
	public override void OnExit()
	{
		// 終わる時に止めて帰る
		Owner.StopRigidbody();
		Owner.FreezeRigidbody();
		Owner.CameraController.StopDolly();
	}
}
