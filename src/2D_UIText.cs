/*
 * Declares OnTyped, a callback type that takes a Unity TextMesh and returns nothing.
 */
using UnityEngine;

public delegate void OnTyped(TextMesh textMesh);
