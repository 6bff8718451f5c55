/*
 * Shows the golem stone indicator effect at this object's position. Awake preloads the effect,
 * Init spawns it parented here so it follows the object, and Remove unparents and destroys it
 * before destroying this object.
 */
using UnityEngine;

public class GolemAttackRange : MonoBehaviour
{
	public Transform CacheTrans;

	private EffectBase m_Effect;

	void Awake () 
	{
		CacheTrans = transform;
		Singleton<EffectManager>.I.LoadEffect(Singleton<EffectManager>.I.EffectParam.Golem_Stone_Indigator,1);
	}

	public void Init()
	{
		m_Effect = Singleton<EffectManager>.I.CreateEffect(Singleton<EffectManager>.I.EffectParam.Golem_Stone_Indigator, CacheTrans.position);
		m_Effect.CacheTrans.parent = CacheTrans;
	}

	public void Remove()
	{
		m_Effect.CacheTrans.parent = null;
		Singleton<EffectManager>.I.DestroyEffect(m_Effect);

		Destroy(this.gameObject);
	}
}
