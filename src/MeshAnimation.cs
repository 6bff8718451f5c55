using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]

/// <summary>
/// メッシュアニメーション.
/// </summary>
public class MeshAnimation : MonoBehaviour
{
	[SerializeField]
	MeshAnimationClip m_Current;
	[SerializeField]
	List<MeshAnimationClip> m_ClipList = new List<MeshAnimationClip>();
	[SerializeField]
	bool m_IsPlayAutomatically;
	bool m_IsPlay;

	MeshFilter m_CacheMeshFilter;

	float m_AnimateTimer;
	int m_FrameCount;
	int m_FrameStep;

	void Awake()
	{
		m_IsPlay = false;
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if(meshFilter != null) {
			m_CacheMeshFilter = meshFilter;
		}

		// Awake is the only caller of the clip overload while the component is inactive, so auto
		// play starts from the serialized current clip.
		if(IsPlayAutomatically && CurrentClip) {
			Play(CurrentClip);
		}
	}

	void Update()
	{
		if(m_IsPlay == false) {
			return;
		}
		if(m_Current == null) {
			return;
		}
		if(m_Current.ClipList.Count == 0) {
			return;
		}

		// A frame index past the end wraps to the first frame, so swapping in a shorter clip does
		// not index out of range.
		if(m_FrameCount >= m_Current.ClipList.Count) {
			m_FrameCount = 0;
		}

		m_AnimateTimer += Time.deltaTime;
		// Each frame's time is how long it stays before the next. The mesh only changes when a
		// frame expires, so frame 0 is never applied by Play itself.
		if(m_AnimateTimer > m_Current.ClipList[m_FrameCount].time) {
			// The timer resets to zero rather than subtracting the frame time, so overshoot is
			// dropped. At a 0.1 s frame and 0.03 s steps, each frame lasts 0.12 s.
			m_AnimateTimer = 0.0f;
			// A once clip stops on its last frame and a ping-pong clip turns back at either end;
			// a looping clip wraps to the start.
			if(m_Current.LoopType == MeshAnimationClip.LOOP_TYPE.ONCE && m_FrameCount + 1 >= m_Current.ClipList.Count) {
				m_IsPlay = false;
				return;
			}
			if(m_Current.LoopType == MeshAnimationClip.LOOP_TYPE.PINGPONG && (m_FrameCount + m_FrameStep < 0 || m_FrameCount + m_FrameStep >= m_Current.ClipList.Count)) {
				m_FrameStep = -m_FrameStep;
			}
			m_FrameCount += m_FrameStep;
			if(m_FrameCount < 0 || m_FrameCount >= m_Current.ClipList.Count) {
				m_FrameCount = 0;
			}
			SetMesh(m_Current.ClipList[m_FrameCount].mesh);
		}
	}

	void SetMesh(Mesh mesh)
	{
		if(m_CacheMeshFilter == null || mesh == null) {
			return;
		}

		m_CacheMeshFilter.mesh = mesh;
	}

	/// <summary>
	/// Play the specified clip.
	/// </summary>
	/// <param name="clip">Clip.</param>
	void Play(MeshAnimationClip clip = null)
	{
		if(clip == null) {
			return;
		}

		// Playback is refused without a MeshFilter, so Playing stays false on such objects.
		if(m_CacheMeshFilter == null) {
			return;
		}

		m_Current = clip;
		m_IsPlay = true;
		m_AnimateTimer = 0.0f;
		m_FrameCount = 0;
		m_FrameStep = 1;
	}

	/// <summary>
	/// Play the specified clip.
	/// </summary>
	/// <param name="name">Name.</param>
	public void Play(string name = "")
	{
		// An empty name restarts the current clip from frame 0 and a zero timer.
		if(string.IsNullOrEmpty(name)) {
			if(m_Current != null) {
				Play(m_Current);
			}
			return;
		}

		foreach(MeshAnimationClip clip in ClipList) {
			// Matches on the asset name exactly. The first match wins, and an unknown name leaves
			// playback unchanged.
			if(!clip.name.Equals(name)) {
				continue;
			}

			Play(clip);
			break;
		}
	}

	/// <summary>
	/// 現在のMeshAnimationClipを返す。
	/// </summary>
	/// <value>The current clip.</value>
	public MeshAnimationClip CurrentClip
	{
		get
		{
			return m_Current;
		}
	}

	/// <summary>
	/// 登録されているMeshAnimationClipのリストを返す。
	/// </summary>
	/// <value>The clip list.</value>
	public List<MeshAnimationClip> ClipList
	{
		get
		{
			return m_ClipList;
		}
	}

	/// <summary>
	/// 自動再生を返す。
	/// </summary>
	/// <value><c>true</c> if this instance is play automatically; otherwise, <c>false</c>.</value>
	public bool IsPlayAutomatically
	{
		get
		{
			return m_IsPlayAutomatically;
		}
	}

	/// <summary>
	/// 再生中かどうかを返す。
	/// </summary>
	/// <value><c>true</c> if playing; otherwise, <c>false</c>.</value>
	public bool Playing
	{
		get
		{
			return m_IsPlay;
		}
	}
}
