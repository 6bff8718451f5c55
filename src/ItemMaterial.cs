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
	/// Shows the model greyed out, for items that can't be used; applied again by Commit once the
	/// model has loaded.
	/// </summary>
	public bool grayScale
	{
		get { return m_GrayScale; }
		set
		{
			m_GrayScale = value;
			foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
				r.material.color = value ? Color.gray : Color.white;
		}
	}
	private bool m_GrayScale;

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
		grayScale = m_GrayScale;
	}

	void OnCollisionEnter(Collision collision)
	{
		if (m_OnCollided != null)
			m_OnCollided(gameObject);
	}
}
