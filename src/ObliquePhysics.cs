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
		return ObliquePhysics.GetObliquingPosition( from, velocity, time );
	}
	
	// ある方向に飛ばす場合の速度を計算
	public static Vector3 GetObliqueVelocity( Vector3 direction, Vector3 from, Vector3 to, float height )
	{
		// 飛ばしたい方向の大きさを求める
		float distance = Mathf.Abs( (to - from).magnitude );

		// 距離に応じた速度に上方向の速度を加える
		Vector3 velocity = (direction * distance) + (Vector3.up * 10);
		return velocity;
	}

}
