/*
 * A singleton that holds the camera indicators render through.
 */
using UnityEngine;

public class EX2D_IndicatorManager : Singleton<EX2D_IndicatorManager>
{
    public Camera RenderCamera = null;

    protected override void Initialize() { }
}
