/// <summary>
/// Variant of the mole effect logic that takes its grave effect from the owner's effect asset
/// bundle instead of the shared parameter name. PrepareEffect registers the bundle's "Grave" asset
/// with EffectManager under GetEffectPath("Grave"), and GraveAttack activates that same path and
/// passes the instance to the inherited sliding motion.
/// </summary>
public class Logic_MoleAttribute_Effect : Logic_Mole_Effect
{
    private const string graveKey = "Grave";

    public override void GraveAttack()
    {
        var effect = ActivateEffect(GetEffectPath(graveKey), Owner.CacheTrans.position);

        PlayGraveAttack(effect);
    }

    public override bool PrepareEffect()
    {
        // A missing bundle, a missing Grave asset or a failed registration each return false, and
        // nothing after that point runs.
        if (Owner.EffectAssetBundle == null)
        {
            return false;
        }

        // Get effect assets
        var graveAsset = Owner.EffectAssetBundle.GetAsset<UnityEngine.GameObject>(graveKey);

        // Check effect null
        if (graveAsset == null)
        {
            return false;
        }

        // Register effects to EffectManager
        if (!Singleton<EffectManager>.I.RegisterEffect(graveAsset, GetEffectPath(graveKey), 1))
        {
            return false;
        }

        return true;
    }
} // Logic_MoleAttribute_Effect
