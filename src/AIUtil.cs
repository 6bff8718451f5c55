using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// What the monsters' AI and states share: delayed calls, the attack areas (fan and straight)
/// and which stage objects stand in them, random helpers, and the grid of points on the field
/// (inside the stage walls) where something can be placed.
/// </summary>
public static class AIUtil
{
	const string FAN_AREA_PREFAB_PATH = "Prefabs/Battle/FanArea";
	const string STRAIGHT_AREA_PREFAB_PATH = "Prefabs/Battle/StraightArea";

	static GameObject _fanAreaPrefab;
	static GameObject _straightAreaPrefab;

	/// <summary>
	/// The layers a player's attack hits: the stage objects.
	/// </summary>
	public static int PLAYER_LAYER_MASK
	{
		get { return 1 << Layers.GetLayer("StageObject"); }
	}

	#region Timing

	public static Coroutine InvokeAfterSeconds(MonoBehaviour behaviour, Action action, float seconds)
	{
		return UnityUtils.InvokeAfterSeconds(behaviour, seconds, action);
	}

	public static Coroutine InvokeAfterCoroutine(MonoBehaviour behaviour, Action action, YieldInstruction coroutine)
	{
		return UnityUtils.InvokeAfterCoroutine(behaviour, coroutine, action);
	}

	/// <summary>
	/// Turns the transform from one rotation toward another (rate 1 = all the way) over the time,
	/// then calls onComplete.
	/// </summary>
	public static IEnumerator RotateToAngle(Transform trans, Quaternion from, Quaternion to, float rate, float time, Action onComplete)
	{
		var end = Quaternion.Slerp(from, to, rate);
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			trans.rotation = Quaternion.Slerp(from, end, t / time);
			yield return null;
		}
		trans.rotation = end;
		if (onComplete != null) onComplete();
	}

	/// <summary>
	/// Turns the object to the rotation over the time.
	/// </summary>
	public static YieldInstruction RotateTo(this StageObjectBase self, Quaternion rotation, float time)
	{
		return self.StartCoroutine(RotateToAngle(self.CacheTrans, self.CacheTrans.rotation, rotation, 1f, time, null));
	}

	/// <summary>
	/// Turns the character to face the target (on the ground plane) over the duration.
	/// </summary>
	public static YieldInstruction LookAtTarget(CharacterBase owner, StageObjectBase target, float duration)
	{
		var direction = Vector3Utils.ProjectOnPlane(target.CacheTrans.position - owner.CacheTrans.position, Vector3.up);
		return owner.RotateTo(Quaternion.LookRotation(direction), duration);
	}

	#endregion

	#region Areas

	public static void PreloadFanAreaPrefab()
	{
		_fanAreaPrefab = (GameObject)Resources.Load(FAN_AREA_PREFAB_PATH, typeof(GameObject));
	}

	public static void PreloadStraightAreaPrefab()
	{
		_straightAreaPrefab = (GameObject)Resources.Load(STRAIGHT_AREA_PREFAB_PATH, typeof(GameObject));
	}

	/// <summary>
	/// A fan area on the owner's feet that turns with it; shown at once unless visible is false.
	/// </summary>
	public static FanArea CreateFanArea(StageObjectBase owner, bool visible = true)
	{
		if (!_fanAreaPrefab) PreloadFanAreaPrefab();
		var area = ((GameObject)Object.Instantiate(_fanAreaPrefab)).GetComponent<FanArea>(true);
		area.transform.parent = owner.CacheTrans;
		area.transform.localPosition = Vector3.zero;
		area.transform.localRotation = Quaternion.identity;
		if (!visible) area.Hide();
		return area;
	}

	public static StraightArea CreateStraightArea()
	{
		if (!_straightAreaPrefab) PreloadStraightAreaPrefab();
		return ((GameObject)Object.Instantiate(_straightAreaPrefab)).GetComponent<StraightArea>(true);
	}

	/// <summary>
	/// The stage objects whose hit sphere reaches into the fan: within its radius and its central
	/// angle around the area's forward, on the ground plane.
	/// </summary>
	public static IEnumerable<StageObjectBase> StageObjectsIntersectsWith(this FanArea area)
	{
		var origin = area.transform.position;
		var forward = Vector3Utils.ProjectOnPlane(area.transform.forward, Vector3.up);
		return StageObjectManager.I.StageObjects.Where(o =>
		{
			var offset = Vector3Utils.ProjectOnPlane(o.CacheTrans.position - origin, Vector3.up);
			if (offset.magnitude > area.Radius + o.Radius) return false;
			return offset.magnitude <= o.Radius || Vector3.Angle(forward, offset) <= area.CentralAngle / 2f;
		}).ToArray();
	}

	#endregion

	#region Random

	public static float NextFloat(System.Random random, float min, float max)
	{
		return min + (float)random.NextDouble() * (max - min);
	}

	public static Vector3 onUnitSphere(System.Random random)
	{
		// The z of a uniform point on the sphere is uniform in [-1, 1]; its angle around z too.
		var z = NextFloat(random, -1f, 1f);
		var angle = NextFloat(random, 0f, Mathf.PI * 2f);
		var r = Mathf.Sqrt(1f - z * z);
		return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
	}

	#endregion

	#region Field

	/// <summary>
	/// The corners of the field: the stage's wall polygon on the ground.
	/// </summary>
	public static Vector3[] FindFieldCorners()
	{
		return Singleton<Stage>.I.CalculateFoldWallPoints();
	}

	/// <summary>
	/// Rows of points one unit apart that cover the field's bounding rectangle, nearest row first.
	/// </summary>
	public static IEnumerable<IEnumerable<Vector3>> GridPoints(Stage stage)
	{
		var corners = stage.CalculateFoldWallPoints();
		float minX = corners.Min(c => c.x), maxX = corners.Max(c => c.x);
		float minZ = corners.Min(c => c.z), maxZ = corners.Max(c => c.z);
		var rows = new List<Vector3[]>();
		for (float z = Mathf.Ceil(minZ); z <= maxZ; z += 1f)
		{
			var row = new List<Vector3>();
			for (float x = Mathf.Ceil(minX); x <= maxX; x += 1f)
			{
				row.Add(new Vector3(x, 0f, z));
			}
			rows.Add(row.ToArray());
		}
		return rows;
	}

	/// <summary>
	/// Points at the given height, interval apart, where a sphere of the radius stays inside the
	/// stage walls.
	/// </summary>
	public static IEnumerable<Vector3> GridPoints(Stage stage, float interval, float radius, float height)
	{
		var polygon = stage.CalculateFoldWallPoints(radius);
		float minX = polygon.Min(c => c.x), maxX = polygon.Max(c => c.x);
		float minZ = polygon.Min(c => c.z), maxZ = polygon.Max(c => c.z);
		var points = new List<Vector3>();
		for (float z = minZ; z <= maxZ; z += interval)
		{
			for (float x = minX; x <= maxX; x += interval)
			{
				var point = new Vector3(x, height, z);
				if (stage.IsInnerPointXZ(point, polygon)) points.Add(point);
			}
		}
		return points;
	}

	/// <summary>
	/// The grid points where a sphere of the radius touches no stage object; shuffled when a
	/// random generator is given.
	/// </summary>
	public static IEnumerable<Vector3> GridPointsSpherePlacable(Stage stage, float interval, float radius, float height = 0f, System.Random random = null)
	{
		var points = GridPoints(stage, interval, radius, height)
			.Where(point => !new Sphere(point, radius).StageObjectsIntersectsWith().Any());
		return (random != null ? points.OrderBy(p => random.Next()) : points).ToArray();
	}

	public static Vector3[] GridPointsSpherePlacableRandTake(Stage stage, float interval, float radius, float height, System.Random random, int count)
	{
		return GridPointsSpherePlacable(stage, interval, radius, height, random).Take(count).ToArray();
	}

	public static bool IntersectsWithWall(Ray ray, out Vector3 point)
	{
		return IntersectsWithWall(ray, 0f, out point);
	}

	/// <summary>
	/// Where the ray, on the ground plane, first meets the stage walls moved in by the radius
	/// (where a sphere of that radius stops); false when it meets none.
	/// </summary>
	public static bool IntersectsWithWall(Ray ray, float radius, out Vector3 point)
	{
		var polygon = Singleton<Stage>.I.CalculateFoldWallPoints(radius);
		var origin = ray.origin;
		var direction = Vector3Utils.ProjectOnPlane(ray.direction, Vector3.up);
		var best = float.PositiveInfinity;
		for (int i = 0; i < polygon.Length; i++)
		{
			var a = polygon[i];
			var edge = polygon[(i + 1) % polygon.Length] - a;
			// Solves origin + direction * t = a + edge * s on x and z.
			var denominator = direction.x * edge.z - direction.z * edge.x;
			if (Mathf.Abs(denominator) < 1e-6f) continue;
			var t = ((a.x - origin.x) * edge.z - (a.z - origin.z) * edge.x) / denominator;
			var s = ((a.x - origin.x) * direction.z - (a.z - origin.z) * direction.x) / denominator;
			if (t >= 0f && s >= 0f && s <= 1f && t < best) best = t;
		}
		point = float.IsPositiveInfinity(best) ? Vector3.zero : origin + direction * best;
		return !float.IsPositiveInfinity(best);
	}

	#endregion
}
