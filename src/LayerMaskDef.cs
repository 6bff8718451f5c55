/// <summary>
/// Layer numbers from 0 to 31, leaving 3, 5 to 7, 21 and 23 to 29 unnamed.
/// </summary>
public enum LayerMaskDef
{
    Default,            // 0b00_00
    TransparentFX,      // 0b00_01
    IgnoreRaycast,      // 0b00_10
    Water           = 4,
    /// <summary>
    /// 1 &lt;&lt; 3 is 8, so Floor is simply the value just below GUI at 9.
    /// </summary>
    Floor           = 1 << 3,
    GUI             = 9,
    Wall            = 10,
    Player          = 11,
    GUI3D           = 12,
    GUIBG           = 13,
    GUIClip         = 14,
    GUIOverClip     = 15,
    GUIModel        = 16,
    GUIRecipe       = 17,

    DamageCollison = 18,
    OtherCollision = 19,
    IgnoreAll       = 20,
    SlingSkillCollider = 22,
    EvolveEventBaseObj      = 30,
    EvolveEventEvolveObj    = 31,
}
