/*
 * Lists effect asset paths, returns event observers, and gets play, instantiate and finish calls.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IUIEventEffectBase
{
    List<string> GetEffectAssetPaths  ();

    UIEventMessenger.EventObserver[] RegisterAnimationEvent();
    void OnEffectPlaying ();
    void OnEffectObjectInstantiated ( GameObject instance );
    void OnEffectFinishing ();
}
