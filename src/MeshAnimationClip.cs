using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// メッシュアニメーションのクリップデータ.
/// </summary>
public class MeshAnimationClip : ScriptableObject
{
	/// <summary>
	/// The type of the LOOP.
	/// </summary>
	public enum LOOP_TYPE
	{
		ONCE,
		LOOP,
		PINGPONG,
	}

	/// <summary>
	/// クリップ情報.
	/// </summary>
	[System.Serializable]
	public class Clip
	{
		/// <summary>
		/// The mesh shown for this frame. Null entries keep the previous mesh on screen.
		/// </summary>
		public Mesh mesh;
		/// <summary>
		/// Seconds this frame stays before advancing. Values at or below zero advance on the next
		/// update.
		/// </summary>
		public float time;
	}

	[SerializeField]
	LOOP_TYPE m_LoopType;
	[SerializeField]
	List<Clip> m_ClipList = new List<Clip>();

	/// <summary>
	/// List of the clip.
	/// </summary>
	/// <value>The clip list.</value>
	public List<Clip> ClipList
	{
		get
		{
			return m_ClipList;
		}
	}

	public LOOP_TYPE LoopType
	{
		get
		{
			return m_LoopType;
		}
	}
}
