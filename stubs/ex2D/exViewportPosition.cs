// Stand-in for the ex2D sprite kit's viewport placement: holds the viewport point callers set.
using UnityEngine;

public class exViewportPosition : MonoBehaviour
{
    public float x;
    public float y;
}
