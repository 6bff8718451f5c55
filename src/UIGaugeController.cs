using UnityEngine;

/// <summary>
/// The HP and skill point gauges of a status ring: Set jumps to a value, Update moves toward it
/// over the following frames.
/// </summary>
public class UIGaugeController : MonoBehaviour
{
    private const float SPEED = 2f;

    private float _hpTarget;
    private float _spTarget;

    public float Hp { get; private set; }

    public float Sp { get; private set; }

    public Color HpColor { get; private set; }

    public void SetHp(float value) { Hp = _hpTarget = value; }

    public void SetSp(float value) { Sp = _spTarget = value; }

    public void UpdateHp(float value) { _hpTarget = value; }

    public void UpdateSp(float value) { _spTarget = value; }

    public void SetHpColor(Color color) { HpColor = color; }

    private void Update()
    {
        Hp = Mathf.MoveTowards(Hp, _hpTarget, SPEED * Time.deltaTime);
        Sp = Mathf.MoveTowards(Sp, _spTarget, SPEED * Time.deltaTime);
    }
}
