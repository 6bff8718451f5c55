// Stand-in for the native web view plug-in: there is no browser here, so it shows nothing, logs
// the pages it is asked to load, and no page ever sends a message back.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public void Init(Action<string> cb) { }

    public void LoadURL(string url) { Debug.Log("WebViewObject: load " + url); }

    public void EvaluateJS(string js) { }

    public void SetCookie(string host, string key, string value) { }

    public void SetVisibility(bool visible) { }

    public void SetMargins(int left, int top, int right, int bottom) { }
}
