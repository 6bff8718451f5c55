/*
 * Creates collision and hit-circle objects from Resources prefabs on first request and returns the
 * cached component while it still exists. Special collisions are cached per weapon type in an
 * array indexed by the type's integer value, alongside a matching prefab path table.
 */
using UnityEngine;

public class SkillManager : Singleton<SkillManager>
{
	private SkillCollision m_SkillCollision;
	private SkillHitCircle m_HitCircle;
	private SpecialCollision[] m_SpecialCollision=new SpecialCollision[5];
	private string[] m_SpecialCollisionPath = {
		"Prefabs/Battle/Collision/SkillCollision",
		"Prefabs/Battle/Collision/SpecialHammerCollision",
		"Prefabs/Battle/Collision/SpecialLanceCollision",
		"Prefabs/Battle/Collision/SpecialRodCollision",
		"Prefabs/Battle/Collision/SkillCollision",
	};

	protected override void Initialize() { }

	int StringToHash(string skillName)
	{
		return skillName.GetHashCode();
	}

	public SkillCollision GetCacheCollision()
	{
		if(m_SkillCollision==null)
		{
			GameObject obj = GameObject.Instantiate(Resources.Load("Prefabs/Battle/Collision/SkillCollision")) as GameObject;
			m_SkillCollision = obj.GetComponent<SkillCollision>();
		}
		return m_SkillCollision;
	}

	public T GetSpecialCollision<T>( WeaponParameter.TYPE type ) where T : Component
	{
		// The weapon type's int value indexes both the cache and the path table, so any value
		// outside 0 to 4 throws IndexOutOfRangeException.
		if (m_SpecialCollision[(int)type] == null)
		{
			GameObject obj = GameObject.Instantiate(Resources.Load(m_SpecialCollisionPath[(int)type])) as GameObject;
			m_SpecialCollision[(int)type] = obj.GetComponent<T>() as SpecialCollision;
		}
		Debug.Log((int)type);

		return m_SpecialCollision[(int)type] as T;

	}

	public SkillHitCircle GetHitCircle()
	{
		if(m_HitCircle==null)
		{
			GameObject obj = GameObject.Instantiate(Resources.Load("Prefabs/UI/SkillHitCircle")) as GameObject;
			m_HitCircle = obj.GetComponent<SkillHitCircle>();
			// The new circle starts hidden, so callers must activate it themselves.
			m_HitCircle.setActive(false);
		}
		return m_HitCircle;
	}
}
