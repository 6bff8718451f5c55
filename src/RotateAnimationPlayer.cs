/*
 * Plays a rotation animation from a prefab using two instances under this object, so a new play
 * can start while the previous one is still running. Start builds both instances hidden and
 * subscribes to their finish event, which hides each one again. Play shows the current instance,
 * moving on to the other when the current one is still playing. The front instance sits at z -10
 * and the other at z 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 回転アニメーション再生コンポーネント
/// </summary>
public class RotateAnimationPlayer : MonoBehaviour
{
    private const int cacheNum = 2;
    private const float frontZPosition = -10f;
    private const float behindZPosition = 0f;

    [SerializeField]
    private Animation animationPrefab = null;

    /// <summary>
    /// Index into cachedAnimations; stays 0 until Next runs.
    /// </summary>
    private int __currentIndex;

    private List<Animation> cachedAnimations = new List<Animation>();

    private Animation currentAnimation{
        // Null until Start has built the cache, and also when no prefab was set at Start.
        get{ return cachedAnimations.Count <= 0 ? null : cachedAnimations[__currentIndex]; }
    }

    void Start()
    {
        if (animationPrefab == null)
        {
            return;
        }

        // プレファブから2つ複製&親へ設定
        for (int i = 0; i < cacheNum; ++i)
        {
            Animation anim = (Animation)Instantiate(animationPrefab);
            anim.transform.parent = transform;
            anim.transform.ClearLocal();

            SetEnableRenderer(anim.gameObject, false);
            // Each instance needs an AnimationClipEventHandler; otherwise GetComponent returns
            // null and this subscription throws.
            anim.GetComponent<AnimationClipEventHandler>().AnimationFinished += OnAnimationFinished;

            // リストに登録
            cachedAnimations.Add(anim);
        }
    }

    /// <summary>
    /// アニメーション再生
    /// </summary>
    public void Play()
    {
        if (currentAnimation == null)
        {
            return;
        }

        // 再生中なら次を表示する
        if (currentAnimation.isPlaying)
        {
            Next();
        }

        SetEnableRenderer(currentAnimation.gameObject, true);
        currentAnimation.Play();
    }

    private void Next()
    {
        if (currentAnimation == null)
        {
            return;
        }

        currentAnimation.transform.localPosition = new Vector3(0f, 0f, behindZPosition);

        // With two instances the index alternates 0, 1, 0. The old instance moves behind before
        // the new one comes to the front.
        __currentIndex = (__currentIndex + 1) % cachedAnimations.Count;

        currentAnimation.transform.localPosition = new Vector3(0f, 0f, frontZPosition);
    }

    private void OnAnimationFinished(Animation anim)
    {
        SetEnableRenderer(anim.gameObject, false);
    }

    private void SetEnableRenderer(GameObject obj, bool isEnable)
    {
        var renderer = obj.renderer;
        if (renderer != null)
        {
            renderer.enabled = isEnable;
        }
        else
        {
            // Without a renderer on the root, every MeshRenderer among its children is toggled
            // instead.
            System.Collections.Generic.IList<MeshRenderer> meshRenderers = obj.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer ren in meshRenderers)
            {
                ren.enabled = isEnable;
            }
        }
    }

    /// <summary>
    /// アニメーションを設定する。
    /// </summary>
    /// <param name="anim"></param>
    public void SetAnimationPrefab(Animation anim)
    {
        // Only replaces the prefab; the instances already built in Start are not rebuilt.
        if (animationPrefab == anim)
        {
            return;
        }
        animationPrefab = anim;
    }
}
