using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits beside a character's CollisionDetector and hands each detected collision on to the
/// observers registered with it, so an object that is not on the character can hear of them.
/// </summary>
public class CollisionDetectEventNotifier : MonoBehaviour, ICollisionDetectorObserver
{
	readonly List<ICollisionDetectorObserver> observers = new List<ICollisionDetectorObserver>();

	public void Register(ICollisionDetectorObserver observer)
	{
		if (!observers.Contains(observer))
		{
			observers.Add(observer);
		}
	}

	public void Unregister(ICollisionDetectorObserver observer)
	{
		observers.Remove(observer);
	}

	public void OnCollisionDetected(CollisionDetector detector, CharacterCollisionInfo info)
	{
		// A copy, since an observer may unregister itself while it is told.
		foreach (var observer in observers.ToArray())
		{
			observer.OnCollisionDetected(detector, info);
		}
	}
}
