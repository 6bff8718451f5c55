using UnityEngine;
using System;

/// <summary>
/// A material item shown as a 3D model in the synthesis screens. SetParam loads the model,
/// RegistLayer puts it on a layer, Commit shows it; collisions of the physical model are reported.
/// </summary>
public class ItemMaterial : MonoBehaviour
{
	[SerializeField]
	private MaterialEffectModelRoot m_ModelRoot;

	private LayerMaskDef m_Layer = LayerMaskDef.Default;
	private Action<GameObject> m_OnCollided;

	public ItemModel itemModel { get; private set; }

	/// <summary>
	/// An empty model (material and rarity 0), which marks an empty slot.
	/// </summary>
	public void Reset()
	{
		itemModel = new ItemModel();
	}

	public void SetParam(ItemModel model)
	{
		itemModel = model;
		m_ModelRoot.LoadModel(model);
	}

	public void RegistLayer(LayerMaskDef layer)
	{
		m_Layer = layer;
		gameObject.SetLayer(layer);
	}

	public void SetOnCollidedDelegate(Action<GameObject> onCollided)
	{
		m_OnCollided = onCollided;
	}

	public void Commit()
	{
		gameObject.SetActive(true);
		gameObject.SetLayer(m_Layer);
	}

	void OnCollisionEnter(Collision collision)
	{
		if (m_OnCollided != null)
			m_OnCollided(gameObject);
	}
}
