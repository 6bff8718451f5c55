/*
 * Wraps a powder spawner and a full-screen white board for the bottle-shaking screen. Spawn calls
 * pass straight through to the spawner. The fades animate only the board material's alpha and keep
 * its colour white. Initialize leaves the board fully transparent, so the screen stays visible
 * until a fade-out runs.
 */
using System;
using UnityEngine;

public class Menu_GouseiPowderSpawn : EX2D_GUIController
{
    [SerializeField]
    private GouseiMagicalPowderSpawner powderSpawner;
    [SerializeField]
    private MeshRenderer whiteBoard;

    public void Initialize()
    {
        this.powderSpawner.Initialize();

        whiteBoard.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    }

    public void SetSpawnCenter(Transform center)
    {
        powderSpawner.spawnerCenter = center;
    }

    public void SpawnPowder(float power, Vector3 parentVelocity, Color color)
    {
        powderSpawner.Spawn(power, parentVelocity, color);
    }

    public void WhiteFadeOut(float duration, Action onWhiteOutCompleted)
    {
        // Halts any fade still running on the board, so an earlier tween stops writing the
        // material colour before this one starts.
        iTween.Stop(whiteBoard.gameObject);
        // Alpha goes from 0 to 1 over duration seconds, whatever the board's current alpha is. The
        // callback runs once the board is opaque.
        iTween.ValueTo(whiteBoard.gameObject, iTween.Hash(
            "id", "WhiteBoardColorFadeOutTween",
            "name", "WhiteBoardColorFadeOutTween",
            "time", duration,
            "from", new Color(1.0f, 1.0f, 1.0f, 0.0f),
            "to", new Color(1.0f, 1.0f, 1.0f, 1.0f),
            "onupdate", new Action<Color>( c =>
            {
                whiteBoard.material.color = c; 
            }),
            "oncomplete", new Action<Color>( c =>
            {
                onWhiteOutCompleted();
            })));
    }

    public void WhiteFadeIn(float duration, Action onWhiteInCompleted)
    {
        iTween.Stop(whiteBoard.gameObject);
        // Starts from the board's current colour, so a fade-in that interrupts a partial fade-out
        // carries on from that alpha instead of jumping.
        iTween.ValueTo(whiteBoard.gameObject, iTween.Hash(
                "id", "WhiteBoardColorFadeInTween",
                "name", "WhiteBoardColorFadeInTween",
                "time", duration,
                "from", whiteBoard.material.color,
                "to", new Color(1.0f, 1.0f, 1.0f, 0.0f),
                "onupdate", new Action<Color>(c =>
                {
                whiteBoard.material.color = c;
                }),
                "oncomplete", new Action<Color>(c =>
                {
                    onWhiteInCompleted();
                })));
    }

    public void SetWhiteBoardLayer(LayerMaskDef layer)
    {
        whiteBoard.gameObject.SetLayer(layer.ToString());
    }

    public void FlyPowder()
    {
        powderSpawner.Fly();
    }
}
