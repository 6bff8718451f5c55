/*
 * Fades an exSprite's color between two colors with easing and commits after each change so it
 * shows. A static helper attaches and starts the animation on a sprite in one call.
 */
using UnityEngine;
using System.Collections;

public class SpriteColorAnimation : UIAnimationBase
{
    [SerializeField]
    private exSprite sprite;

    [SerializeField]
    private Color start;

    [SerializeField]
    private Color end;

    [SerializeField]
    private float time;

    [SerializeField]
    private Easing.EaseType easeType;

    protected override IEnumerator AnimationRoutine()
    {
        Color s = start;
        Color e = end;

        Easing.EasingFunction ease = Easing.GetEasingFunction(easeType);

        for (float t = 0.0f; t < time; t += deltaTime)
        {
            sprite.color = ease.Color(s, e, t / time);
            sprite.Commit();

            yield return null;
        }

        // Sets the exact end color, since the loop exits before the ratio reaches 1.
        sprite.color = e;
        sprite.Commit();
    }

    public static SpriteColorAnimation Play(exSprite sprite, Color start, Color end, float time, Easing.EaseType easeType)
    {
        // Adds a new component on every call, so repeated calls stack several animations on one
        // object.
        SpriteColorAnimation anim = sprite.gameObject.AddComponent<SpriteColorAnimation>();

        anim.sprite = sprite;
        anim.start = start;
        anim.end = end;
        anim.time = time;
        anim.easeType = easeType;

        anim.Play();

        return anim;
    }
}
