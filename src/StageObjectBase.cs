using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of everything that stands on the stage and can be hit: characters and gimmicks.
/// It holds the stage object id, the cached transform and collider, the operator that runs
/// operations on it, and the stats that the damage calculation reads.
/// </summary>
public abstract class StageObjectBase : MonoBehaviour, IBattleCharacter
{
    private ComponentCache _componentCache;
    private Transform _cacheTrans;
    private SphereCollider _cacheCollider;

    /// <summary>Id given by StageObjectManager.AddStageObject.</summary>
    public int Id { get; set; }

    /// <summary>The name shown for the object.</summary>
    public virtual string DisplayName { get { return name; } }

    public virtual PLAYER_TYPE PlayerType { get { return PLAYER_TYPE.ENEMY; } }

    public bool IsEnemy { get { return PlayerType == PLAYER_TYPE.ENEMY; } }

    public bool IsFriend { get { return PlayerType == PLAYER_TYPE.FRIEND; } }

    public virtual bool IsDead { get { return false; } }

    /// <summary>A flying object is above the others' reach on the ground.</summary>
    public virtual bool IsFlying { get { return false; } }

    public virtual bool CanKnockBack { get { return true; } }

    public virtual float KnockBackWeight { get { return 1f; } }

    /// <summary>How much a player bouncing off this object keeps its own direction (0..1).</summary>
    public virtual float PlayerReflectionWeight { get { return 0f; } }

    /// <summary>How far the battle camera stands from the object when it follows it.</summary>
    public virtual float CameraDistance { get { return 10f; } }

    /// <summary>Resistance added to a link attack's DownResist.</summary>
    public virtual int LinkSkillResist { get { return 0; } }

    public ComponentCache ComponentCache
    {
        get { return _componentCache ?? (_componentCache = new ComponentCache(gameObject)); }
    }

    public Transform CacheTrans
    {
        get { return _cacheTrans ? _cacheTrans : (_cacheTrans = transform); }
    }

    public SphereCollider CacheCollider
    {
        get { return _cacheCollider ? _cacheCollider : (_cacheCollider = GetComponent<SphereCollider>()); }
    }

    /// <summary>Radius of the hit sphere in world units.</summary>
    public float Radius
    {
        get { return CacheCollider ? CacheCollider.radius * CacheTrans.lossyScale.x : 0f; }
    }

    /// <summary>The point the camera frames for this object.</summary>
    public CachedPoint CachedPoint
    {
        get { return _cachedPoint ?? (_cachedPoint = new CachedPoint(CacheTrans)); }
    }

    private CachedPoint _cachedPoint;

    public Operator Operator { get; private set; }

    /// <summary>
    /// Operator that runs the operations received from the co-op partner; the network AI adds it.
    /// </summary>
    public Operator NetworkOperator { get; set; }

    PacketReceiver m_PacketReceiver;

    /// <summary>Co-op packets received for this object.</summary>
    public PacketReceiver PacketReceiver
    {
        get
        {
            if (!m_PacketReceiver)
            {
                m_PacketReceiver = GetComponent<PacketReceiver>();
            }
            if (!m_PacketReceiver)
            {
                m_PacketReceiver = gameObject.AddComponent<PacketReceiver>();
            }
            return m_PacketReceiver;
        }
    }

    /// <summary>
    /// Finds the operator on this object, or adds the default one: a GimmickOperator for gimmicks,
    /// a CharacterOperator for characters. Calling it again keeps the first one.
    /// </summary>
    protected void InitOperator(bool isGimmick = false)
    {
        if (Operator) return;
        Operator = GetComponent<Operator>();
        if (!Operator)
        {
            Operator = isGimmick ? (Operator)gameObject.AddComponent<GimmickOperator>() : gameObject.AddComponent<CharacterOperator>();
        }
    }

    /// <summary>Turns the object to the rotation over the duration.</summary>
    public Coroutine RotateTo(Quaternion rotation, float duration)
    {
        return StartCoroutine(AIUtil.RotateToAngle(CacheTrans, CacheTrans.rotation, rotation, duration, 0f, null));
    }

    public int GetRandomSeed()
    {
        return Random.Range(0, int.MaxValue);
    }

    /// <summary>The eight corners of the box around the hit sphere.</summary>
    public IEnumerable<Vector3> GetCubeVertices()
    {
        var r = Vector3.one * Radius;
        return GeometryUtils.CreateAABBVertices(new Bounds(CacheTrans.position, r * 2f));
    }

    public Sphere GetSphere()
    {
        return new Sphere(CacheTrans.position, Radius);
    }

    /// <summary>Top of the hit sphere, where UI above the object is placed.</summary>
    public virtual Vector3 GetMaxBounds()
    {
        return CacheTrans.position + Vector3.up * (Radius * 2f);
    }

    public virtual BattleCharacterStats GetStats()
    {
        var stats = BattleCharacterStats.Default;
        stats.Direction = CacheTrans.forward;
        return stats;
    }

    public abstract long Damage(CharacterBase attacker, int attackNumber);

    public abstract long DamageWithAttack(CharacterBase attacker, int attack);
}
