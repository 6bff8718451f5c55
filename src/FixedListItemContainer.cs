/*
 * A list container whose size comes from serialized values set on the prefab, reported after
 * scaling by the world scale; a cyan gizmo outlines that area, hanging down from the pivot.
 */
using UnityEngine;


/// <summary>
/// サイズが固定になるコンテナ Prefabの方で作成する
/// </summary>
public class FixedListItemContainer : ListItemContainer
{
	[SerializeField]
	int m_Width;
	/// <summary>
	/// Example: m_Width 100 with lossyScale.x 0.5 reads as 50, while the setter stores the raw
	/// unscaled value.
	/// </summary>
	public override int width { get { return Mathf.RoundToInt(m_Width * transform.lossyScale.x); } protected set { m_Width = value; } }

	[SerializeField]
	int m_Height;
	public override int height { get { return Mathf.RoundToInt(m_Height * transform.lossyScale.y); } protected set { m_Height = value; } }

	public void SetSize (int width, int height)
	{
		this.width = width;
		this.height = height;
	}

	private void OnDrawGizmos() 
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireCube (transform.position - new Vector3 (0, height * 0.5f, 0), new Vector3 (width, height, 1));
	}
}
