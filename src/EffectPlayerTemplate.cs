/*
 * Gives each concrete effect player type T one static alias-to-path table and one EffectLoader;
 * static fields are separate for each T. The first Awake fills the table from the subclass's
 * aliases, and every instance copies it into its own EffectPathsForAliases. The loader is built
 * lazily from the table's paths and is asked to load before each effect plays.
 */
using System.Collections.Generic;

public abstract class EffectPlayerTemplate<T> : EffectPlayer where T : EffectPlayerTemplate<T>
{
    static readonly Dictionary<string, string> _sharedEffectPathsForAliases = new Dictionary<string, string>();
    static EffectLoader _effectLoader = null;
    
    public static EffectLoader SharedEffectLoader{
        get {
            if(_effectLoader == null) {
                _effectLoader = new EffectLoader();
                // Paths are copied only when the loader is first built; aliases added later never
                // reach it.
                foreach(var path in SharedEffectPathsForAliases.Values) {
                    _effectLoader.EffectPaths.Add(path);
                }
            }
            return _effectLoader;
        }
    }

    protected static Dictionary<string, string> SharedEffectPathsForAliases{
        get {
            return _sharedEffectPathsForAliases;
        }
    }

    protected override void BeginPlayEffect (string effectPath)
    {
        SharedEffectLoader.EnsureEffectsLoaded ();
    }
    protected override void Awake ()
    {
        InitSharedEffectPathsForAliases();
        base.Awake ();
        foreach(var aliasPath in SharedEffectPathsForAliases) {
            EffectPathsForAliases.Add(aliasPath.Key, aliasPath.Value);
        }

    }
    private void InitSharedEffectPathsForAliases()
    {
        // Awakeは多分一回だけだとおもうので一回やれは十分なはず
        if(SharedEffectPathsForAliases.Count == 0) {
            foreach(var aliasPath in aliases) {
 
                SharedEffectPathsForAliases.Add(aliasPath.Key, aliasPath.Value);
 

            }
        }
    }

    /// <summary>
    /// Subclasses override this to supply alias and path pairs; the default yields none.
    /// </summary>
    protected virtual IEnumerable<KeyValuePair<string, string>> aliases
    {
        get{
            yield break;
        }
    }
}
