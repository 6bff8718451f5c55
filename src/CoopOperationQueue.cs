/*
 * Exposes the component set in Awake as a static shared queue; each later Awake replaces it.
 */
using UnityEngine;

public class CoopOperationQueue : OperationQueue {

    static CoopOperationQueue _sharedQueue;

    public static CoopOperationQueue SharedQueue { get { return _sharedQueue; } }

    void Awake()
    {
        _sharedQueue = GetComponent<CoopOperationQueue>();
    }

}
