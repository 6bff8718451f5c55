/*
 * Runs an iTween color tween from fromColor to toColor and hands each step to a subclass through
 * OnColorUpdated. Awake records the subclass's default color, so Stop can cancel the named tween
 * and restore that color. Play starts on its own when playAutomatically is set.
 */
using System;
using UnityEngine;

public abstract class ColorTweenBase : MonoBehaviour {
    /// <summary>
    /// Names the iTween so that Stop cancels only this tween on targetObject; Start falls back to
    /// "ColorTween" when the name is empty.
    /// </summary>
    [SerializeField] private string name;
    public Color fromColor, toColor;
    [SerializeField] private float time;
    [SerializeField] private iTween.EaseType easetype;
    [SerializeField] private iTween.LoopType looptype;
    [SerializeField] private bool playAutomatically;

    private Color defaultColor;
    
    protected abstract GameObject targetObject { get; }
    protected abstract Color GetDefaultColor();
    protected abstract void OnColorUpdated(Color color);

    void Awake()
    {
        defaultColor = GetDefaultColor();
    }

    void Start() {        
        if (string.IsNullOrEmpty(name)) {
            name = "ColorTween";
        }
        if (playAutomatically) {
            Play();
        }
    }

    public void Play()
    {
        iTween.ValueTo(targetObject,
                       iTween.Hash("name", name,
                                   "from", fromColor,
                                   "to", toColor,
                                   "time", time,
                                   "easetype", easetype,
                                   "looptype", looptype,
                                   "onupdate", (Action<Color>)OnColorUpdated));
    }

    public void Stop()
    {
        iTween.StopByName(targetObject, name);
        OnColorUpdated(defaultColor);
    }
}
