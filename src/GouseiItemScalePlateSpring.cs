/*
 * Bobs the plate up and down on a harmonic oscillator and lowers its rest point as more models
 * land. Start records the resting height and hooks each oscillator value to the local y position.
 */
using UnityEngine;

public class GouseiItemScalePlateSpring : MonoBehaviour
{

    [SerializeField]
    private HarmonicOscillationTween oscillator;

    private float defaultCenter;
    [SerializeField]
    private float maxDistance = 10;
    [SerializeField]
    private int maxModelCount = 15;

    void Start()
    {
        defaultCenter = transform.localPosition.y;
        oscillator.ValueUpdated += OnValueUpdated;
        Init();
    }

    public void Init()
    {
        oscillator.center = defaultCenter;
        oscillator.maxAmplitude = maxDistance;
        oscillator.SetValue(defaultCenter);
        oscillator.Play();
    }

    public void Punch(float power)
    {
        power = Mathf.Clamp01(power);
        oscillator.SetValue(-power * maxDistance + oscillator.center);
    }

    public void SetModelCount(int count)
    {
        var prevCenter = oscillator.center;

        // The center follows ratio*(ratio-2)*maxDistance: 0 models gives 0, and 15 of 15 gives
        // -maxDistance. Each added model lowers the center by less than the one before as the
        // plate fills.
        float ratio = (float)count / (float)maxModelCount;
        var diff = ratio * (ratio - 2);
        oscillator.center = diff * maxDistance;
        var center = oscillator.center - prevCenter;
        if (0.1f < center && center < 0)
            Punch(center);
    }

    private void OnValueUpdated(float value)
    {
        transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z);
    }
}
