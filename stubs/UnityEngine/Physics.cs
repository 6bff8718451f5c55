// Part of the engine stand-in: colliders and rigidbodies hold their values; nothing is simulated.
// The scene queries (rays, sphere casts, overlaps) test the colliders' boxes (a mesh collider's walls).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// A collider is seen by the scene queries as its axis-aligned box (rotation is not taken into account).
	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public PhysicMaterial material, sharedMaterial;
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		public bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Physics.Cast(this, ray, 0, distance, out hit); }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), Vector3.one * 2 * radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}
	public class CapsuleCollider : Collider { public Vector3 center = Vector3.zero; public float radius = 0.5f, height = 2; public int direction = 1; }
	/// A mesh collider is its mesh's faces: its box is its vertices' in the world, walled on the axes its
	/// normals lie along; from inside that box the queries meet those walls (a stage's wall, say).
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public override Bounds bounds
		{
			get
			{
				if (sharedMesh == null || sharedMesh.vertices.Length == 0) return base.bounds;
				var b = new Bounds(transform.TransformPoint(sharedMesh.vertices[0]), Vector3.zero);
				foreach (Vector3 v in sharedMesh.vertices) b.Encapsulate(transform.TransformPoint(v));
				return b;
			}
		}
		/// Whether the point lies in its box, and the axes its faces wall (1 each).
		internal bool Holds(Vector3 point, out Vector3 walled)
		{
			walled = Vector3.zero;
			if (sharedMesh == null || !bounds.Contains(point)) return false;
			foreach (Vector3 n in sharedMesh.normals)
				for (int i = 0; i < 3; i++) if (Mathf.Abs(n[i]) > 1e-4f) walled[i] = 1;
			return true;
		}
	}
	public class PhysicMaterial : Object { public float bounciness; }

	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
	public enum ForceMode { Force, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
		public bool useGravity = true, isKinematic, freezeRotation, detectCollisions = true;
		public CollisionDetectionMode collisionDetectionMode;
		public RigidbodyConstraints constraints;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Impulse) velocity += force / mass;
			else if (mode == ForceMode.VelocityChange) velocity += force;
		}
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }
		public void MovePosition(Vector3 p) { transform.position = p; }
	}
	public class ConstantForce : Behaviour { public Vector3 force; }
	public class Joint : Component { public Rigidbody connectedBody; }

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider thisCollider { get; set; }
		public Collider otherCollider { get; set; }
	}

	public class Collision
	{
		public Collider collider { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		/// The built-in layers (0-7) and the project's own at the numbers its code fixes (8 up, LayerMaskDef).
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Floor", "GUI", "Wall", "Player", "GUI3D", "GUIBG", "GUIClip", "GUIOverClip", "GUIModel", "GUIRecipe",
			"DamageCollison", "OtherCollision", "IgnoreAll", "", "SlingSkillCollider", "", "", "", "", "", "", "", "EvolveEventBaseObj", "EvolveEventEvolveObj" };
		/// A project layer the code names but never numbers (a stage object's, say) takes the first free number on first use.
		public static int NameToLayer(string name)
		{
			int i = Array.IndexOf(names, name);
			if (i < 0 && name != "" && (i = Array.IndexOf(names, "", 8)) >= 0) names[i] = name;
			return i;
		}
	}

	/// Scene queries against the colliders' boxes; no bodies are moved. A kinematic body moved by its
	/// transform is told of the colliders it meets (see Contacts).
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		static readonly bool[,] ignored = new bool[32, 32];
		/// The project's layer collision matrix: every layer meets every other unless set apart.
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { ignored[layer1, layer2] = ignored[layer2, layer1] = ignore; }
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored[layer1, layer2]; }

		static readonly Dictionary<Rigidbody, Vector3> placed = new Dictionary<Rigidbody, Vector3>();
		static readonly Dictionary<Rigidbody, HashSet<Collider>> touching = new Dictionary<Rigidbody, HashSet<Collider>>();

		/// Once a frame: a kinematic body (or a trigger of a body the physics moves) moved since the last frame whose collider's box meets another
		/// collider's (of a layer its own meets) gets OnTriggerEnter where either is a trigger, else
		/// OnCollisionEnter where the other belongs to a body the physics moves (a kinematic body meets
		/// no static collider), once until they part. The bodies the physics would move are moved by the
		/// game's own logic here, which reports their contacts.
		internal static void Contacts()
		{
			foreach (Rigidbody body in touching.Keys.Where(b => b == null || !b.gameObject.activeInHierarchy).ToArray()) { touching.Remove(body); placed.Remove(body); }
			Collider[] all = null;
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
			{
				Vector3 last;
				bool moved = placed.TryGetValue(body, out last) && last != body.position;
				placed[body] = body.position;
				if (!moved || !body.detectCollisions) continue;
				all = all ?? Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
				HashSet<Collider> met;
				if (!touching.TryGetValue(body, out met)) touching[body] = met = new HashSet<Collider>();
				var now = new HashSet<Collider>();
				foreach (Collider own in body.GetComponentsInChildren<Collider>().Where(c => c.enabled && (body.isKinematic || c.isTrigger)))
					foreach (Collider other in all.Where(c => c.GetComponentInParent<Rigidbody>() != body && !ignored[own.gameObject.layer, c.gameObject.layer] && c.bounds.Intersects(own.bounds)))
					{
						Rigidbody otherBody = other.GetComponentInParent<Rigidbody>();
						bool trigger = own.isTrigger || other.isTrigger;
						if (!trigger && (otherBody == null || otherBody.isKinematic) || !now.Add(other) || met.Contains(other)) continue;
						if (trigger) body.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
						else body.SendMessage("OnCollisionEnter", new Collision { collider = other, contacts = new[] { new ContactPoint { point = Vector3.Min(Vector3.Max(body.position, other.bounds.min), other.bounds.max),
							normal = (body.position - other.bounds.center).normalized, thisCollider = own, otherCollider = other } } }, SendMessageOptions.DontRequireReceiver);
					}
				touching[body] = now;
			}
		}

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
		}

		/// Sweeps a sphere of the radius along the ray against the collider's box grown by the radius.
		internal static bool Cast(Collider c, Ray ray, float radius, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Bounds b = c.bounds;
			Vector3 walled;
			if (c is MeshCollider && ((MeshCollider)c).Holds(ray.origin, out walled)) return Leave(c, b, walled, ray, radius, maxDistance, out hit);
			b.extents += Vector3.one * radius;
			Vector3 o = ray.origin, d = ray.direction, min = b.min, max = b.max;
			float near = 0, far = maxDistance;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > near) { near = t1; axis = i; }
				far = Mathf.Min(far, t2);
				if (near > far) return false;
			}
			var normal = Vector3.zero;
			if (axis >= 0) normal[axis] = -Mathf.Sign(d[axis]);
			else if (radius > 0) { hit = new RaycastHit { collider = c, normal = -d }; return true; } // a sphere overlapping at the start: distance 0, the zero point, against the sweep
			hit = new RaycastHit { collider = c, distance = near, point = ray.GetPoint(near) - normal * radius, normal = normal };
			return true;
		}

		/// A cast from inside a mesh collider's box meets the first of its walls the sphere reaches.
		static bool Leave(Collider c, Bounds b, Vector3 walled, Ray ray, float radius, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 o = ray.origin, d = ray.direction;
			float exit = maxDistance;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (walled[i] == 0 || Mathf.Abs(d[i]) < 1e-8f) continue;
				float t = ((d[i] > 0 ? b.max[i] - radius : b.min[i] + radius) - o[i]) / d[i];
				if (t < exit) { exit = t; axis = i; }
			}
			if (axis < 0) return false;
			exit = Mathf.Max(exit, 0);
			var normal = Vector3.zero;
			normal[axis] = -Mathf.Sign(d[axis]);
			hit = new RaycastHit { collider = c, distance = exit, point = ray.GetPoint(exit) - normal * radius, normal = normal };
			return true;
		}

		static RaycastHit[] CastAll(Ray ray, float radius, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			if (radius > 0 && (ray.direction == Vector3.zero || maxDistance <= 0)) return hits.ToArray(); // a sweep of no way or length meets nothing
			foreach (Collider c in Colliders(layerMask))
			{
				RaycastHit h;
				if (Cast(c, ray, radius, maxDistance, out h)) hits.Add(h);
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return RaycastAll(origin, direction, maxDistance, layerMask).Length > 0; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return RaycastAll(ray, maxDistance, layerMask).Length > 0; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hit = hits.FirstOrDefault();
			return hits.Length > 0;
		}
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return CastAll(ray, 0, maxDistance, layerMask); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return RaycastAll(new Ray(origin, direction), maxDistance, layerMask); }
		public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			int n = Mathf.Min(hits.Length, results.Length);
			Array.Copy(hits, results, n);
			return n;
		}
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return CastAll(new Ray(origin, direction), radius, maxDistance, layerMask); }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return CastAll(ray, radius, maxDistance, layerMask); }
		/// Colliders whose box comes within the radius of the position.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			return Colliders(layerMask).Where(c =>
			{
				Bounds b = c.bounds;
				Vector3 walled;
				if (c is MeshCollider && ((MeshCollider)c).Holds(position, out walled)) // within the radius of one of its walls
					return Enumerable.Range(0, 3).Any(i => walled[i] != 0 && Mathf.Min(position[i] - b.min[i], b.max[i] - position[i]) <= radius);
				return (Vector3.Min(Vector3.Max(position, b.min), b.max) - position).sqrMagnitude <= radius * radius;
			}).ToArray();
		}
	}
}
