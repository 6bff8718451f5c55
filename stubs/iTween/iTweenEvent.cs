// Stand-in for the iTween event component: a named tween set up on an object in a scene
// (its type and values), which Play starts through iTween and Stop ends.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
    public enum TweenType { MoveTo, MoveBy, MoveAdd, ScaleTo, ScaleBy, RotateTo, RotateBy, RotateAdd, ColorTo, PunchScale, PunchPosition, ValueTo }

    public string tweenName = "";
    public TweenType type = TweenType.MoveTo;
    public Dictionary<string, object> Values = new Dictionary<string, object>();

    public static iTweenEvent GetEvent(GameObject obj, string tweenName)
    {
        foreach (iTweenEvent e in obj.GetComponents<iTweenEvent>())
        {
            if (e.tweenName == tweenName) return e;
        }
        return null;
    }

    public void Play()
    {
        Hashtable args = new Hashtable(Values);
        args["name"] = tweenName;
        typeof(iTween).GetMethod(type.ToString(), new[] { typeof(GameObject), typeof(Hashtable) }).Invoke(null, new object[] { gameObject, args });
    }

    public void Stop()
    {
        iTween.StopByName(gameObject, tweenName);
    }
}
