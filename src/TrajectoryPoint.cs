/*
 * Trajectory marker that repaints its sprite every frame from settings given through Initialize.
 */
using UnityEngine;

public class TrajectoryPoint : MonoBehaviour
{
	[SerializeField] protected exSprite point;
	public bool IsBillboard = true;
	protected float speed = 1.0f;
	protected float baseTime;
	protected float minSize = 0.5f;
	protected Color pointColor = Color.white;

	public virtual void Initialize( float speed, float baseTime, float minSize, Color pointColor )
	{
		this.speed = speed;
		this.baseTime = baseTime;
		this.minSize = minSize;
		this.pointColor = pointColor;
	}

	protected virtual void Evaluate()
	{
		if( point != null ) {
			point.color = pointColor;
			point.Commit();
			// A billboard marker is drawn at scale 0.15 and faces the battle camera when one
			// exists. Otherwise it is drawn 1.5 times larger and laid flat by a 90-degree turn
			// about the x axis.
			if( IsBillboard == true ) {
				point.scale = Vector2.one * 0.15f;
				if( BattleManager.I != null && BattleManager.I.BattleCamera != null ) {
					point.transform.LookAt( BattleManager.I.BattleCamera.transform );
				}
			} else {
				point.scale = Vector2.one * 0.15f * 1.5f;
				point.transform.rotation = Quaternion.AngleAxis( 90f, Vector3.right );
			}
		}
	}

	void Update()
	{
		Evaluate();
	}
}
