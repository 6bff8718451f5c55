using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The buff icon shown over a character, at Height above the ground under its Target; it tells
/// IconChanged when another icon comes to be shown.
/// </summary>
public class BuffUI : MonoBehaviour
{
    public event EventHandler IconChanged;

    private readonly List<BuffIcon> _icons = new List<BuffIcon>();
    private BuffIcon _currentIcon;

    public Transform Target { get; set; }

    public float Height { get; set; }

    public BuffIcon CurrentIcon
    {
        get { return _currentIcon; }
        private set
        {
            if (_currentIcon == value) return;
            _currentIcon = value;
            if (IconChanged != null) IconChanged(this, EventArgs.Empty);
        }
    }

    private void LateUpdate()
    {
        if (Target)
        {
            transform.position = Target.position.MergeY(Height);
        }
        _icons.RemoveAll(icon => !icon);
        CurrentIcon = _icons.FirstOrDefault(icon => icon.gameObject.activeSelf);
    }
}
