using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A character's place in the turn order: each turn its speed grows by its delta speed, and the
/// group with the highest priority, then speed, acts next and starts again from zero.
/// Characters of one group share the turn.
/// </summary>
public class SpeedCounter : MonoBehaviour
{
    /// <summary>Characters that act together.</summary>
    public class Group
    {
        private readonly List<SpeedCounter> _members = new List<SpeedCounter>();

        public Group(string groupId)
        {
            GroupId = groupId;
        }

        public string GroupId { get; private set; }

        public IEnumerable<SpeedCounter> Members { get { return _members.Where(m => m); } }

        public void AddMember(SpeedCounter counter)
        {
            if (counter._group != null) counter._group._members.Remove(counter);
            counter._group = this;
            _members.Add(counter);
        }

        public void AddDeltaSpeed(float value)
        {
            foreach (var m in Members) m.DeltaSpeed += value;
        }

        public void AddSpeed(float value)
        {
            foreach (var m in Members) m.CurrentSpeed += value;
        }

        public void Reset()
        {
            foreach (var m in Members) m.CurrentSpeed = 0f;
        }

        /// <summary>Speed of the group's first member as the save data holds it (whole units).</summary>
        public int GetCurrentSpeedForSync()
        {
            var first = Members.FirstOrDefault();
            return first ? Mathf.RoundToInt(first.CurrentSpeed) : 0;
        }
    }

    private Group _group;
    private float? _deltaSpeed;

    public CharacterBase Owner { get { return GetComponent<CharacterBase>(); } }

    public int Priority { get; set; }

    /// <summary>An immobile character's speed does not grow.</summary>
    public bool Immobile { get; set; }

    public float CurrentSpeed { get; set; }

    /// <summary>Growth per turn; the character's ATB until changed.</summary>
    public float DeltaSpeed
    {
        get { return _deltaSpeed ?? Owner.Parameter.GetAtb(); }
        set { _deltaSpeed = value; }
    }

    public Group GetGroup()
    {
        if (_group == null) new Group(Owner.GroupId).AddMember(this);
        return _group;
    }

    public void UpdateSpeed()
    {
        if (!Immobile) CurrentSpeed += DeltaSpeed;
    }

    public void AddSpeed(float value)
    {
        CurrentSpeed += value;
    }

    public void InitDeltaSpeed()
    {
        _deltaSpeed = null;
    }

    public void ChangeDeltaSpeed(float value)
    {
        _deltaSpeed = value;
    }

    /// <summary>After acting: the group starts again from zero and this counter's priority is spent.</summary>
    public void Reset()
    {
        GetGroup().Reset();
        Priority = global::Priority.Normal;
    }
}
