/*
 * Exposes a read-only MonoBehaviour that serves as the receiver.
 */
using UnityEngine;

public interface IHaveMessageReceiver
{
    MonoBehaviour receiver { get; }
}
