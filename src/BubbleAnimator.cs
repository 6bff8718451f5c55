/*
 * Animates a bubble's bobbing and pulsing: each enable replays a scale-in tween from zero, and
 * every frame sets local height and scale from sine waves with a random phase per instance.
 */
using System.Collections;
using UnityEngine;

public class BubbleAnimator : MonoBehaviour
{
    public float AppearingTime = 0.4f;

    public float UpDownHeight = 0.1f;
    public float UpDownFrequency = 0.5f;
    public float VibrationScale = 0.1f;
    public float VibrationFrequency = 2f;

    private Transform _cachedTransform;
    private float _randomAngle;
    private float _baseScale;

    private void Awake()
    {
        this._cachedTransform = transform;
        // The random phase keeps separate bubbles from bobbing in sync.
        this._randomAngle = Random.Range(0, 360) * Mathf.Deg2Rad;
    }

    private void Start()
    {
        this.Appear();
    }

    private void OnEnable()
    {
        this.Appear();
    }

    private void OnDisable()
    {
        this._cachedTransform.localScale = Vector3.zero;
    }

    private void Update()
    {
        var theta = 2 * Mathf.PI * this.UpDownFrequency * Time.time + this._randomAngle;
        // The bob spans plus or minus half of UpDownHeight, so 0.1 gives y between -0.05 and 0.05.
        var y = Mathf.Sin(theta) / 2 * this.UpDownHeight;
        this._cachedTransform.localPosition = new Vector3(0, y, 0);

        var thetaScale = 2 * Mathf.PI * this.VibrationFrequency * Time.time + this._randomAngle;
        var scale = 1 - this.VibrationScale / 2;
        // The pulse factor runs from 1 - VibrationScale/2 to 1 + VibrationScale/2 (0.95 to 1.05
        // for 0.1) and is multiplied by the appearing base scale.
        scale += (Mathf.Sin(thetaScale) + 1) / 2 * this.VibrationScale;
        this._cachedTransform.localScale = Vector3.one * (this._baseScale) * scale;
    }

    private void Appear()
    {
        // Stopping the named tween first makes a repeated call, such as OnEnable followed by
        // Start, restart from zero instead of stacking tweens.
        iTween.StopByName(this.gameObject, "appear");
        this._baseScale = 0;
        iTween.ValueTo(this.gameObject, new Hashtable
        {
            {"name", "appear"},
            {"from", 0f},
            {"to", 1f},
            {"time", this.AppearingTime},
            {"onupdate", (System.Action<float>)(t =>
            {
                this._baseScale = t;
            })},
            {"easetype", iTween.EaseType.easeOutQuad},
        });
    }
}
