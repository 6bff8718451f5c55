/*
 * Projectile helpers built on the project's Physics.gravity: position after a given time, landing
 * point at the launch height, and launch velocity for a chosen apex height.
 */
using UnityEngine;

public class ObliquePhysics
{
	public static Vector3 Gravity {
		get { return Physics.gravity; }
	}

	// ある速度で投げた場合の指定秒後の位置を割り出す
	public static Vector3 GetObliquingPosition( Vector3 from, Vector3 velocity, float time )
	{
		// 重力による落下分を加算
		return from + (velocity * time) + ((0.5f * ObliquePhysics.Gravity) * Mathf.Pow( time, 2f ));
	}
	// ある速度で飛ばした場合の着弾予想位置を計算
	public static Vector3 GetLandingPosition( Vector3 from, Vector3 velocity )
	{
		// 速度のｙ成分が元の高さに戻るまでの時間を求める
		float time = ((-2f * velocity.y) / ObliquePhysics.Gravity.y);
		// Example with gravity y = -10 and velocity.y = 10 gives time 2, when y is back at from.y.
		return ObliquePhysics.GetObliquingPosition( from, velocity, time );
	}
	
	// ある方向に飛ばす場合の速度を計算
	public static Vector3 GetObliqueVelocity( Vector3 direction, Vector3 from, Vector3 to, float height )
	{
		// 飛ばしたい方向の大きさを求める
		Vector3 diff = to - from;
		float distance = Mathf.Abs( new Vector3( diff.x, 0f, diff.z ).magnitude );
		float g = -ObliquePhysics.Gravity.y;
		float upSpeed = Mathf.Sqrt( 2f * g * height );
		// Rise time plus fall time from apex to target height. Example: g=10, height=5 gives
		// upSpeed 10 and a 1 s rise; diff.y=0 gives a 1 s fall, so time is 2. A horizontal
		// distance of 20 then means 10 per second. height below diff.y makes the Sqrt NaN.
		float time = (upSpeed / g) + Mathf.Sqrt( 2f * (height - diff.y) / g );
		// direction sets only the horizontal heading; distance comes from from and to.
		Vector3 flat = new Vector3( direction.x, 0f, direction.z ).normalized;

		// 距離に応じた速度に上方向の速度を加える
		Vector3 velocity = (flat * (distance / time)) + (Vector3.up * upSpeed);
		return velocity;
	}

}
