using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Receives an animation's events on its object; the handlers registered for them are the other
/// behaviours on the same object.
/// </summary>
public class AnimationEventReceiver : MonoBehaviour
{
    public IEnumerable<MonoBehaviour> GetRegisteredEvents()
    {
        return GetComponents<MonoBehaviour>().Where(b => b != this);
    }
}
