/*
 * Tilts this object about its local x axis according to how fast the scale axis turns about y.
 * While the axis turns faster than threshold, the oscillator is paused and set to a tilt taken
 * from that speed. Once the axis slows, the oscillator plays again and swings back on its own.
 */
using UnityEngine;

public class GouseiItemScalePlateSwinger : MonoBehaviour
{

    [SerializeField]
    private HarmonicOscillationTween oscillator;
    [SerializeField]
    private Transform scaleAxisObject;
    private float previousAxisRotation;

    [SerializeField]
    private float maxRotation = 90;

    [SerializeField]
    private float rotationCoefficient = 0.5f;

    [SerializeField]
    private float lerpCoefficient = 1.0f;

    [SerializeField]
    private float threshold = 0.001f;

    void Start()
    {
        previousAxisRotation = scaleAxisObject.localRotation.eulerAngles.y;
        // Euler angles arrive in the range 0 to 360; values of 180 or more become negative (350
        // becomes -10), so a change that crosses 0 stays small.
        if (previousAxisRotation >= 180)
            previousAxisRotation = -(360 - previousAxisRotation);

        oscillator.ValueUpdated += OnValueUpdated;

        Init();
    }

    void Update()
    {
        float axisRotation = scaleAxisObject.localRotation.eulerAngles.y;
        if (axisRotation >= 180)
            axisRotation = -(360 - axisRotation);
        var velocity = (axisRotation - previousAxisRotation) / Time.deltaTime;
        if (Mathf.Abs(velocity) >= threshold)
        {
            oscillator.Pause();
            var currentDeg = transform.localRotation.eulerAngles.x;
            if (currentDeg >= 180)
                currentDeg = -(360 - currentDeg);

            // Only speed counts, not direction: the tilt is speed times rotationCoefficient,
            // clamped to 0..maxRotation. For example, 60 deg/s with 0.5 gives 30.
            var vel = Mathf.Abs(velocity * rotationCoefficient);
            if (vel >= 180)
                vel = -(360 - vel);
            var target = Mathf.Lerp(currentDeg, Mathf.Clamp(vel, 0, maxRotation), lerpCoefficient);
            oscillator.SetValue(target);
        }
        else
        {
            oscillator.Play();
        }
        previousAxisRotation = axisRotation;
    }

    public void Init()
    {
        oscillator.SetValue(0);
        oscillator.SetVelocity(0);
        oscillator.maxAmplitude = maxRotation;
        oscillator.Play();
    }

    private void OnValueUpdated(float value)
    {
        transform.localRotation = Quaternion.Euler(new Vector3(value, transform.localRotation.eulerAngles.y, transform.localRotation.eulerAngles.z));
    }
}
