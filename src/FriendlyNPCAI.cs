/*
 * Abstract base for friendly NPC AI components, each driven through Play.
 */
using UnityEngine;

public abstract class FriendlyNPCAI : MonoBehaviour, ICharacterAI
{
	public abstract void Play();
}
