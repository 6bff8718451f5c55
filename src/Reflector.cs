using UnityEngine;

/// <summary>
/// Marks a stage object that players bounce off as off a wall, instead of hitting it (a withered
/// plant carries one).
/// </summary>
public class Reflector : MonoBehaviour
{
}
