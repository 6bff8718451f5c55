using UnityEngine;

/// <summary>
/// A reserved revival: a character that falls while it holds one is brought back with a share of
/// its HP, once for each enabled count.
/// </summary>
public class ReviveReservation : MonoBehaviour
{
    private CharacterBase _owner;

    public int EnabledCount { get; set; }

    public float ReviveRate { get; set; }

    /// <summary>A permanent reservation stays active after its uses are spent.</summary>
    public bool Permanent { get; set; }

    public bool IsActive { get; private set; }

    private void Awake()
    {
        _owner = GetComponent<CharacterBase>();
    }

    public void MakeReservation(RESERVATION_TYPE type, bool permanent, float reviveRate)
    {
        EnabledCount = 1;
        Permanent = permanent;
        ReviveRate = reviveRate;
        IsActive = true;
    }

    public void UpdateCollider(bool enabled)
    {
        if (_owner.CacheCollider) _owner.CacheCollider.enabled = enabled;
    }

    /// <summary>Brings the owner back with ReviveRate of its max HP.</summary>
    public void Reservation()
    {
        _owner.Status.IsDie = false;
        _owner.Status.HP = Mathf.Max(Mathf.RoundToInt(_owner.Status.MaxHP * ReviveRate), 1);
        UpdateCollider(true);
        if (EnabledCount <= 0 && !Permanent)
        {
            IsActive = false;
        }
    }
}
