using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A character's run after a shot or a charge: it goes along MoveDir at CurrentSpeed until it has
/// covered TargetDistance, one step each physics update. The run moves the body itself, so each
/// step also reports the contacts it makes with stage objects and the stage walls to the
/// character, as the engine's collision messages.
/// </summary>
public class Logic_Character_Move : Logic_Character_Base
{
    private bool _moving;
    private float _movedDistance;
    private Vector3? _previousPosition;
    private readonly HashSet<Collider> _touching = new HashSet<Collider>();

    public Vector3 MoveDir { get; set; }

    public float CurrentSpeed { get; set; }

    public float TargetDistance { get; set; }

    /// <summary>Where the current run started.</summary>
    public Vector3 InitialPosition { get; private set; }

    /// <summary>Where the character stood before the last step, or where it stands now.</summary>
    public Vector3 PreviousOrCurrentPosition
    {
        get { return _previousPosition ?? Owner.CacheTrans.position; }
    }

    public override void Init(CharacterParameter chara)
    {
        MoveDir = Owner.CacheTrans.forward;
    }

    /// <summary>Starts a run the way the character faces (a caller may turn MoveDir after).</summary>
    public void StartMove(float speed, float distance)
    {
        MoveDir = Owner.CacheTrans.forward;
        InitialPosition = Owner.CacheTrans.position;
        _previousPosition = null;
        CurrentSpeed = speed;
        TargetDistance = distance;
        _movedDistance = 0f;
        _moving = distance > 0f && speed > 0f;
    }

    /// <summary>Holds the run: the steps stop while something else drives the character.</summary>
    public void StoreMove()
    {
        _moving = false;
    }

    /// <summary>A body slower than this sleeps, as the engine's sleep threshold (0.005 of kinetic energy per mass) puts it.</summary>
    private const float SleepSpeed = 0.1f;

    /// <summary>
    /// One step of the run; false once the distance is covered, the speed is spent (a slowed run sleeps) or nothing runs.
    /// A run whose speed and distance are raised after it ended (a charge carried out of another body) goes on.
    /// </summary>
    public bool UpdateMove()
    {
        if (!_moving || CurrentSpeed < SleepSpeed || _movedDistance >= TargetDistance)
        {
            return false;
        }
        Vector3 position = Owner.CacheTrans.position;
        _previousPosition = position;
        float step = CurrentSpeed * Time.fixedDeltaTime;
        bool going = true;
        if (_movedDistance + step >= TargetDistance)
        {
            step = TargetDistance - _movedDistance;
            going = false;
        }
        _movedDistance += step;
        Vector3 dir = MoveDir;
        dir.y = 0f;
        Owner.CacheTrans.position = position + dir.normalized * step;
        ReportContacts();
        return going;
    }

    /// <summary>Sends OnCollisionEnter for each new contact, OnCollisionStay for each going on and OnCollisionExit for each ended one.</summary>
    private void ReportContacts()
    {
        var contacts = new Dictionary<Collider, ContactPoint>();
        Vector3 center = Owner.CacheTrans.position;
        foreach (var other in StageObjectManager.I.StageObjects)
        {
            // A body whose own collider is off (a lance's charge) goes through the stage objects and meets the walls alone.
            if (other == Owner || (Owner.CacheCollider && !Owner.CacheCollider.enabled) || !other.gameObject.activeInHierarchy || !other.CacheCollider || !other.CacheCollider.enabled) continue;
            if (!Owner.GetSphere().Intersects(other.GetSphere())) continue;
            Vector3 normal = (center - other.CacheTrans.position).ProjectOnPlane(Vector3.up).normalized;
            contacts[other.CacheCollider] = Contact(other.CacheCollider, center - normal * Owner.Radius, normal);
        }
        var stage = Singleton<Stage>.I;
        var wall = stage && stage.WallObject ? stage.WallObject.GetComponentInChildren<Collider>() : null;
        if (wall && stage.ClampPosition(center, Owner.Radius) != center)
        {
            Vector3 normal = (stage.ClampPosition(center, Owner.Radius) - center).ProjectOnPlane(Vector3.up).normalized;
            contacts[wall] = Contact(wall, center - normal * Owner.Radius, normal);
        }
        foreach (var ended in _touching.Where(c => !contacts.ContainsKey(c)).ToArray())
        {
            _touching.Remove(ended);
            Owner.SendMessage("OnCollisionExit", new Collision { collider = ended }, SendMessageOptions.DontRequireReceiver);
        }
        // A contact that goes on is reported as staying, step after step, as the engine does.
        foreach (var contact in contacts)
        {
            Owner.SendMessage(_touching.Add(contact.Key) ? "OnCollisionEnter" : "OnCollisionStay", new Collision { collider = contact.Key, contacts = new[] { contact.Value } }, SendMessageOptions.DontRequireReceiver);
        }
    }

    private ContactPoint Contact(Collider other, Vector3 point, Vector3 normal)
    {
        return new ContactPoint { point = point, normal = normal, otherCollider = other };
    }
}
