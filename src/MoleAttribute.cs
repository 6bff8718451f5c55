/*
 * Extends Mole, typing Effect as Logic_MoleAttribute_Effect and installing MoleAttributeAI in
 * place of MoleAI, reusing an existing one.
 */
using UnityEngine;

public class MoleAttribute : Mole
{
    #region コンポーネント

    public Logic_MoleAttribute_Effect Effect
    {
        get { return (Logic_MoleAttribute_Effect)base.Effect; }
    }
    #endregion

    #region AI追加

    public override ICharacterAI AddAI()
    {
        MoleAttributeAI ai = GetComponent<MoleAttributeAI>();
        if (ai != null) { return ai; }
        return gameObject.AddComponent<MoleAttributeAI>();
    }
    #endregion
}
