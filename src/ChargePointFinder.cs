/*
 * Plans a bouncing charge path for its character. GetTargetPoints casts a ray from the owner,
 * first along its facing and then along GetNewDirection, and each wall hit becomes the next ray's
 * origin. The nearest opponent's position is added last, so callers get three or four points.
 * GetNewDirection aims between the two field corners farthest from the current point. Both methods
 * read the owner and corners that Awake caches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


public class ChargePointFinder : MonoBehaviour {
	private const float RADIUS_MARGIN = 0.25f;
	private CharacterBase _owner;
	private Transform[] _fieldCorners;
	
	/// <summary>
	/// Each GetNewDirection call writes the latest corner pair here, in left then right order.
	/// </summary>
	Vector3 _leftCorner;
	Vector3 _rightCorner;
	
	public CharacterBase Owner { get { return _owner; } }
	
	void Awake() {
		_owner = GetComponent<CharacterBase>();
		_fieldCorners = AIUtil.FindFieldCorners();
	}

	public Vector3[] GetTargetPoints() {
		var points = new List<Vector3>();
		// The int overload of Range excludes the maximum, so bounceCount is 2 or 3.
		int bounceCount = UnityEngine.Random.Range(2, 4);
		Vector3 hitPoint;
		Vector3 point = _owner.CacheTrans.position;
		Vector3 direction;
		for(int i=0; i < bounceCount; i++) {
			if(i == 0) {
				direction = _owner.CacheTrans.forward;
			} else {
				direction = GetNewDirection(point);
			}
			var ray = new Ray(point, direction);
			AIUtil.IntersectsWithWall(ray, out hitPoint);
			points.Add(hitPoint);
			point = hitPoint;
		}
		var nearestOpponent = StageObjectUtils.NearestOpponent(_owner);
		points.Add(nearestOpponent.CacheTrans.position);
		return points.ToArray();
	}
	
	Vector3 GetNewDirection(Vector3 targetPoint) {
		// Corners are sorted by descending squared distance from targetPoint, so Take(2) keeps the
		// two farthest, and at least two corners are needed.
		var diffClosedTwoCorners = _fieldCorners.Select(corner => new {
				corner = corner,
				fromOwner = corner.position - targetPoint,
			}).Select(a => new {
				prop = a,
				sqrDistance = a.fromOwner.sqrMagnitude,
			}).OrderByDescending(a => a.sqrDistance)
			.Select(a => new {
				abs = a.prop.corner.position,
				fromOwner = a.prop.fromOwner,
			}).Take(2).ToArray();
		var last = diffClosedTwoCorners[0].fromOwner;
		var center = Vector3.Slerp(last.normalized, diffClosedTwoCorners[1].fromOwner.normalized, 0.5f);
		var direction = Vector3.Cross(diffClosedTwoCorners[0].fromOwner, center);
		// The up component of the cross product shows which side of the bisector the first corner
		// is on, and the swap puts the same side at index 0 every time.
		bool isRight = Vector3.Dot(direction, Vector3.up) >= 0f;
		
		if(!isRight) {
			var change = diffClosedTwoCorners[0];
			diffClosedTwoCorners[0] = diffClosedTwoCorners[1];
			diffClosedTwoCorners[1] = change;
		}
			
		_leftCorner = diffClosedTwoCorners[0].abs;
		_rightCorner = diffClosedTwoCorners[1].abs;

		// The limit vectors start one radius plus margin to each side of targetPoint, so the chosen
		// direction stays inside the corner span.
		var leftVector = (_leftCorner - (targetPoint + LeftLimitVectorOrigin - Owner.CacheTrans.position)).normalized;
		var rightVector = (_rightCorner - (targetPoint + RightLimitVectorOrigin - Owner.CacheTrans.position)).normalized;

		// Drawing t from 0.3 to 0.7 keeps the result off both limit vectors; at t 0.5 it is their
		// bisector.
		var newDirection = Vector3.Slerp(leftVector, rightVector, UnityEngine.Random.Range(0.3f, 0.7f));
		return newDirection;
	}

	private Vector3 LeftLimitVectorOrigin {
		get {
			return Owner.CacheTrans.position + -Owner.CacheTrans.right * (Owner.Radius + RADIUS_MARGIN);
		}
	}

	private Vector3 RightLimitVectorOrigin {
		get {
			return Owner.CacheTrans.position + Owner.CacheTrans.right * (Owner.Radius + RADIUS_MARGIN);
		}
	}
}
