/*
 * Each LateUpdate with a target set, aims the sibling NewBattleCamera at target position plus
 * offset, sets Distance only when it has a value, then refreshes the camera transform.
 */
using UnityEngine;

public class ChaseCameraController : MonoBehaviour
{
	public float? Distance;


	NewBattleCamera _targetCamera;
	public Transform ChasingTarget;
	public Vector3 ChasingTargetOffset;


	void Awake()
	{
		this._targetCamera = this.GetComponent<NewBattleCamera>();
	}


	void LateUpdate()
	{
		if (this.ChasingTarget)
		{
			this._targetCamera.TargetPoint = this.ChasingTarget.position + this.ChasingTargetOffset;

			if (this.Distance.HasValue)
			{
				var distance = this.Distance.Value;
				this._targetCamera.Distance = distance;
			}

			this._targetCamera.UpdateTransform();
		}
	}
}
