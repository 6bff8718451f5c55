using UnityEngine;

/// <summary>
/// Base of the components that hold a queue of operations for a scene (CoopOperationQueue).
/// </summary>
public class OperationQueue : MonoBehaviour
{
}
