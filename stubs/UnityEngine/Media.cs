// Part of the engine stand-in: audio, animation and particles are not played here; they are plain
// holders of the values scripts set and read (a played sound or clip reports itself as playing; a
// sound that does not loop ends when its clip's length has passed, at the earliest on the next frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, time;
		public bool loop;
		public AudioVelocityUpdateMode velocityUpdateMode;
		bool playing;
		float playedAt;
		int playedFrame;
		public bool isPlaying { get { return playing && clip != null && (loop || Time.frameCount == playedFrame || Time.unscaledTime - playedAt < clip.length); } }
		public void Play() { playing = clip != null; playedAt = Time.unscaledTime; playedFrame = Time.frameCount; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
	}
	public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
		public static bool pause { get; set; }
	}

	public enum PlayMode { StopSameLayer, StopAll = 4 }

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
	}

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1;
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
		public void AddEvent(AnimationEvent e) { events = events.Concat(new[] { e }).ToArray(); }
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public bool enabled;
		public float weight, time, normalizedTime, speed = 1;
		public float length { get { return clip == null ? 0 : clip.length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = states.FirstOrDefault(x => x.name == name);
				if (s == null && clip != null && clip.name == name) { s = new AnimationState { name = name, clip = clip }; states.Add(s); }
				return s;
			}
		}
		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }
		public AnimationClip GetClip(string name) { var s = this[name]; return s == null ? null : s.clip; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState o in states) o.enabled = false;
			s.enabled = true; s.time = 0;
			return true;
		}
		public bool Play(PlayMode mode) { return Play(); }
		public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(name); }
		public void Stop() { foreach (AnimationState s in states) s.enabled = false; }
		public void Stop(string name) { var s = this[name]; if (s != null) s.enabled = false; }
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
	}

	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	/// A curve through its keys (Hermite between neighbours, clamped at the ends).
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve() : this(new Keyframe[0]) { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public int length { get { return keys.Length; } }
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (t > b.time) continue;
				float dt = b.time - a.time, s = dt == 0 ? 0 : (t - a.time) / dt;
				float s2 = s * s, s3 = s2 * s;
				return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
		{
			float slope = t1 == t0 ? 0 : (v1 - v0) / (t1 - t0);
			return new AnimationCurve(new Keyframe(t0, v0, 0, slope), new Keyframe(t1, v1, slope, 0));
		}
	}

	/// The controller asset's transitions that scripts rely on, as a host describes them: the state a
	/// bool or trigger parameter enters when set on (by parameter name), and the clip a state plays
	/// (by state name), whose events the animator calls, and the state a state passes into when its
	/// clip ends (by state name).
	public class RuntimeAnimatorController : Object
	{
		public readonly Dictionary<string, string> States = new Dictionary<string, string>();
		public readonly Dictionary<string, string> Next = new Dictionary<string, string>();
		public readonly Dictionary<string, AnimationClip> Clips = new Dictionary<string, AnimationClip>();
		/// Each state's tag where it is not the state's name.
		public readonly Dictionary<string, string> Tags = new Dictionary<string, string>();
	}

	public struct AnimatorStateInfo
	{
		public int nameHash { get; set; }
		public int tagHash { get; set; }
		public float normalizedTime { get; set; }
		public float length { get; set; }
		public bool loop { get; set; }
		internal int parameterHash;
		public bool IsName(string name) { int h = Animator.StringToHash(name); return nameHash == h || parameterHash == h; }
	}

	/// Keeps the parameters scripts set. There is no controller asset, so states follow a plain rule:
	/// setting a bool or trigger parameter on enters the state the controller names for it, else the
	/// state of that name in capitals ("BreathAttack" enters "BREATH_ATTACK"; an integer parameter named
	/// in braces in the controller's state takes its value: "Attack{AttackType}"), setting it off again
	/// returns to the state of a parameter the controller names that is still on, else to "IDLE", and
	/// Play enters the named state. A state's tag is its name, or the tag the
	/// controller names for it (a state entered by a parameter also answers to the parameter's name),
	/// and it lasts one second, after which a state the controller chains passes into its next. Each
	/// frame, the events of the current state's clip that its time has passed call their functions by
	/// name on the animator's object, once each time the state is entered.
	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		int state, enteredBy;
		float playedAt, eventsAt;
		bool playback = true;
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1;
		public bool applyRootMotion;

		/// A stable hash of the name (FNV-1a).
		public static int StringToHash(string name)
		{
			if (name == null) return 0;
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			lock (names) names[(int)h] = name;
			return (int)h;
		}
		int StateFor(int parameter)
		{
			string name, state;
			lock (names) if (!names.TryGetValue(parameter, out name)) return 0;
			if (runtimeAnimatorController != null && runtimeAnimatorController.States.TryGetValue(name, out state))
				return StringToHash(System.Text.RegularExpressions.Regex.Replace(state, @"\{(\w+)\}", m => Get<int>(StringToHash(m.Groups[1].Value)).ToString()));
			return StringToHash(System.Text.RegularExpressions.Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])", "_").ToUpperInvariant());
		}
		bool Named(int parameter)
		{
			string name;
			lock (names) return runtimeAnimatorController != null && names.TryGetValue(parameter, out name) && runtimeAnimatorController.States.ContainsKey(name);
		}
		void Switch(int id, bool on)
		{
			if (on) { Play(StateFor(id)); enteredBy = id; }
			else if (enteredBy == id)
			{
				int held = parameters.Where(p => p.Key != id && p.Value is bool && (bool)p.Value && Named(p.Key)).Select(p => p.Key).LastOrDefault();
				Play(held != 0 ? StateFor(held) : StringToHash("IDLE"));
				enteredBy = held;
			}
		}
		T Get<T>(int id) { object v; return parameters.TryGetValue(id, out v) && v is T ? (T)v : default(T); }
		/// A parameter keeps the type it was first set with; the engine warns of a set of another type and leaves it.
		bool Typed<T>(int id)
		{
			object v;
			if (!parameters.TryGetValue(id, out v) || v is T) return true;
			string name;
			lock (names) names.TryGetValue(id, out name);
			Debug.LogWarning("Parameter '" + name + "' is not of type " + typeof(T).Name + ".");
			return false;
		}
		public void SetBool(string name, bool v) { SetBool(StringToHash(name), v); }
		public void SetBool(int id, bool v)
		{
			if (!Typed<bool>(id)) return;
			if (Get<bool>(id) != v) Switch(id, v);
			parameters[id] = v;
		}
		public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public void SetFloat(string name, float v) { SetFloat(StringToHash(name), v); }
		public void SetFloat(int id, float v) { if (Typed<float>(id)) parameters[id] = v; }
		public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
		public void SetInteger(string name, int v) { SetInteger(StringToHash(name), v); }
		public void SetInteger(int id, int v) { if (Typed<int>(id)) parameters[id] = v; }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { Switch(id, true); }
		public void ResetTrigger(string name) { }
		public void Play(string name, int layer = -1, float normalizedTime = 0) { Play(StringToHash(name), layer, normalizedTime); }
		public void Play(int hash, int layer = -1, float normalizedTime = 0) { state = hash; enteredBy = 0; playedAt = Time.time - normalizedTime; eventsAt = normalizedTime; }
		public void StartPlayback() { playback = true; }
		public void StopPlayback() { playback = false; }
		public void CrossFade(string name, float duration, int layer = -1, float normalizedTime = 0) { Play(name); }
		public void CrossFade(int hash, float duration, int layer = -1, float normalizedTime = 0) { Play(hash); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			float t = playback ? (Time.time - playedAt) * speed : 0;
			string name, tag = null;
			lock (names) if (runtimeAnimatorController != null && names.TryGetValue(state, out name)) runtimeAnimatorController.Tags.TryGetValue(name, out tag);
			return new AnimatorStateInfo { nameHash = state, tagHash = tag != null ? StringToHash(tag) : state, length = 1, normalizedTime = t, parameterHash = enteredBy };
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }
		internal void CallEvents()
		{
			string name, next;
			// A state the controller chains passes into the next at its clip's end, still entered by
			// the parameter that entered it.
			lock (names) names.TryGetValue(state, out name);
			if (name != null && runtimeAnimatorController != null && runtimeAnimatorController.Next.TryGetValue(name, out next) && GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
			{
				int by = enteredBy;
				Play(StringToHash(next));
				enteredBy = by;
			}
			AnimationClip clip = null;
			float t = GetCurrentAnimatorStateInfo(0).normalizedTime, from = eventsAt;
			eventsAt = t;
			lock (names) if (runtimeAnimatorController == null || !names.TryGetValue(state, out name) || !runtimeAnimatorController.Clips.TryGetValue(name, out clip)) return;
			int entered = state;
			foreach (AnimationEvent e in clip.events.Where(e => e.time >= from && e.time < t))
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) if (state == entered) Engine.Send(b, e.functionName);
		}
		public bool IsInTransition(int layer) { return false; }
	}

	public enum ParticleSystemSimulationSpace { Local, World }

	public class ParticleSystem : Component
	{
		public ParticleSystemSimulationSpace simulationSpace;
		public float startLifetime = 5, startSize = 1, duration = 5, emissionRate = 10, time;
		public Color startColor = Color.white;
		public bool loop = true, enableEmission = true;
		public int maxParticles = 1000;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public bool IsAlive(bool withChildren = true) { return playing && loop; }
		IEnumerable<ParticleSystem> Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) { p.playing = true; } }
		public void Stop(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.playing = false; }
		public void Pause(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) { p.playing = false; } }
		public void Clear(bool withChildren = true) { }
		public void Simulate(float t, bool withChildren = true, bool restart = true) { }
		public void Emit(int count) { }
	}
	public class ParticleRenderer : Renderer { }
}
