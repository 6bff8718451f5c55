using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animator parameter and state hashes by name, each computed once.
/// </summary>
public static class AnimatorHashes
{
    private static readonly Dictionary<string, int> _hashes = new Dictionary<string, int>();

    public static int GetHash(string name)
    {
        int hash;
        if (!_hashes.TryGetValue(name, out hash))
        {
            hash = Animator.StringToHash(name);
            _hashes[name] = hash;
        }
        return hash;
    }
}
