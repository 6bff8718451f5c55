/*
 * In Start, finds the hip and both hand bones under this transform by exact name and exposes them
 * along with the root. All four properties stay null until Start runs.
 */
using UnityEngine;
using System;

public class HumanBones : MonoBehaviour
{
    private Transform _root;
    private Transform _hip;
    private Transform _rightHand;
    private Transform _leftHand;

    public Transform Root { get { return _root; } }
    public Transform Hip { get { return _hip; } }
    public Transform RightHand { get { return _rightHand; } }
    public Transform LeftHand { get { return _leftHand; } }

    void Start()
    {
        _root = transform;
        _hip = FindTransform(_root, "Hips_root", true);
        _rightHand = FindTransform(_root, "RightHand", true);
        _leftHand = FindTransform(_root, "LeftHand", true);
    }

    /// <summary>
    /// Checks each child before its descendants and before later siblings, returning the first
    /// match. Recursive calls pass no flag, so only the top-level call throws, and a missing bone
    /// makes Start fail with InvalidOperationException.
    /// </summary>
    Transform FindTransform(Transform t, string name, bool enforceExisting = false)
    {
        // Depth-first search.
        foreach(Transform x in t)
        {
            if (x.name == name)
            {
                return x;
            }

            Transform x2 = FindTransform(x, name);
            // Uses Unity's object-to-bool conversion, which is false when nothing was found.
            if (x2)
            {
                return x2;
            }
        }

        if (enforceExisting)
        {
            var message = string.Format("The bone `{0}' not found in the game object `{1}'.", name, gameObject.name);
            throw new InvalidOperationException(message);
        }
        else
        {
            return null;
        }
    }
}
