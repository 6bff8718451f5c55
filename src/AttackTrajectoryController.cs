/*
 * While the owning Player holds an attack and its sling rubber is updating, each frame
 * sphere-casts the aim ray against wall and stage-object layers, keeps the nearest eligible hit,
 * and hands a polyline preview to the TrajectoryDrawer that Awake adds to the same object.
 * ReflectionType decides which hits count and whether the line bounces, stops at the hit, or
 * follows the owner's reflection calculation. In any other state the curve is set to null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AttackTrajectoryController : MonoBehaviour
{
	Player _owner;
	AttackReflectionType _reflectionType;

	TrajectoryDrawer _trajectoryDrawer;

	public AttackReflectionType ReflectionType {
		get { return _reflectionType; }
		set { _reflectionType = value; }
	}

	void Awake()
	{
		_owner = GetComponent<Player>();
		// The drawer is created once here; Update afterwards only swaps its Curve and display
		// settings.
		_trajectoryDrawer = _owner.gameObject.AddComponent<TrajectoryDrawer>();
	}

	void Update()
	{
		if (_owner.State.Current == Logic_Character_State.STATE.ATTACK_HOLD &&
		    _owner.Sling.RubberState == RUBBER_STATE.UPDATE) {
			Ray ray = _owner.GetRay();

			int layerMask = (1 << Layers.GetLayer("Wall")) | (1 << Layers.GetLayer("StageObject"));
			// The stage clamps the origin using the owner's radius before casting, and that
			// clamped origin is also the start of the drawn line.
			ray.origin = Singleton<Stage>.I.ClampPosition(ray.origin, _owner.Radius);
			// The cast sphere is 0.0175 smaller than the player's radius and has unlimited length.
			IEnumerable<RaycastHit> hits = Physics.SphereCastAll(ray, _owner.Radius - 0.0175f, Mathf.Infinity, layerMask);
			// Drops the owner's own collider and any surface whose horizontal normal does not face
			// against the aim, meaning a dot product of zero or more.
			hits = hits.Where(hit => hit.collider.GetComponent<Player>() != _owner)
				.Where(hit => Vector3.Dot(hit.normal.ProjectOnPlane(Vector3.up), ray.direction) < 0)
				.ToArray();
			if (hits.Any() == true) {
				// GoingThrough keeps only walls and friendly characters other than the owner, so
				// the preview passes through every other hit.
				if (_reflectionType == AttackReflectionType.GoingThrough) {
					hits = hits.Where(h => {
						bool e = false;
						CharacterBase chara = h.transform.GetComponent<CharacterBase>();
						if (chara != null && chara != _owner) {
							e = chara.PlayerType == PLAYER_TYPE.FRIEND;
						}
						e = e || h.transform.gameObject.layer == Layers.GetLayer("Wall");
						return e;
					});
				}
				// Parrying objects are removed only after the Any check above, so the remaining
				// hits are checked again before First.
				hits = hits.Where(h => h.transform.GetComponent<AttributeParry>() == null).ToArray();
				if (hits.Any() == false) {
					_trajectoryDrawer.Curve = null;
					return;
				}
				RaycastHit hit = hits.OrderBy(h => (h.point - ray.origin).sqrMagnitude).First();
				CharacterBase foundChara = hit.transform.GetComponent<CharacterBase>();
				Vector3 reflectedDir;
				// Same-team characters, walls and Reflector objects always mirror the aim about
				// the horizontal normal. Otherwise, Stop gives a zero direction and other types
				// ask the owner.
				if ((foundChara != null && foundChara.PlayerType == _owner.PlayerType) ||
				    hit.transform.gameObject.layer == Layers.GetLayer("Wall") ||
				    hit.transform.GetComponent<Reflector>() != null) {
					reflectedDir = Vector3.Reflect(ray.direction, hit.normal.ProjectOnPlane(Vector3.up));
				} else if (_reflectionType == AttackReflectionType.Stop) {
					reflectedDir = Vector3.zero;
				} else {
					StageObjectBase obj = hit.transform.GetComponent<StageObjectBase>();
					reflectedDir = _owner.CalculateReflectedDirection(ray.direction, hit.normal, obj);
				}

				Vector3 reflectPoint = hit.point.ProjectOnPlane(Vector3.up) + hit.normal.ProjectOnPlane(Vector3.up) * _owner.Radius;
				float distance = (ray.origin - reflectPoint).magnitude;
				List<Vector3> points = new List<Vector3>();
				// Every point is lifted 0.01 above its base height.
				points.Add(ray.origin + Vector3.up * 0.01f);
				// Range is 10·√2 ≈ 14.14. A nearer hit gives origin, hit and a point 5 units along
				// the bounce, where Stop repeats the hit point. A farther hit is cut short: a
				// distance of 28.28 gives ratio 0.5 and an end point halfway to the hit.
				float range = 10f * Mathf.Sqrt(2);
				if (distance < range) {
					points.Add(reflectPoint + Vector3.up * 0.01f);
					points.Add(reflectPoint + reflectedDir * 5.0f + Vector3.up * 0.01f);
				} else {
					float ratio = range / distance;
					Vector3 d = reflectPoint - ray.origin;
					Vector3 p = ratio * d + ray.origin;
					points.Add(p + Vector3.up * 0.01f);
				}
				_trajectoryDrawer.Curve = new LinearCurve(points.ToArray());
				_trajectoryDrawer.ShowTrajectoryPoints = true;
				_trajectoryDrawer.ShowEndPoint = false;
				_trajectoryDrawer.SetColor(Color.white, new Color(1f, 1f, 1f, 1f));
				_trajectoryDrawer.DistanceBetweenPoints = 0.8f;
				_trajectoryDrawer.MaxPointCount = 50;
				_trajectoryDrawer.IsBillboard = false;

				return;
			}
		} else {
			_trajectoryDrawer.Curve = null;
		}
	}
}
