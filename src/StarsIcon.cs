/*
 * Shows a count as a row of star sprites. Stars below the count use the first frame of StarClips.
 * With IsAnimate, those stars grow from zero scale one after another and the rest are hidden;
 * without it, the rest show the second frame.
 */
using UnityEngine;

public class StarsIcon : MonoBehaviour {

    public exSprite[] Stars;
    public exSpriteAnimClip StarClips;
    public int DefaultStarCount;
    public bool IsAnimate;

    exSprite[] mBgStars; //背景に配置しておく灰色のスターたち

    public void HideStars()
    {
        // Zero scale plus inactive hides every star; ResetStars undoes both.
        for (var i = 0; i < Stars.Length; i++)
        {
            Stars[i].transform.localScale = Vector3.zero;
            Stars[i].gameObject.active = false;
        }
    }

    public void ResetStars()
    {
        for (var i = 0; i < Stars.Length; i++)
        {
            Stars[i].transform.localScale = Vector3.one;
            Stars[i].gameObject.active = true;
        }
    }

    public void SetStars(int count)
    {
        for (var i = 0; i < Stars.Length; i++)
        {
            Stars[i].gameObject.active = true;
            if (i < count)
            {
                Stars[i].SetSprite(StarClips.frameInfos[0].atlas, StarClips.frameInfos[0].index);
                if (IsAnimate)
                {
                    Stars[i].transform.localScale = Vector3.zero;
                    // Each star waits 0.3 * i seconds, so a count of 3 pops stars in at 0, 0.3 and
                    // 0.6 seconds, each over 0.5 seconds.
                    iTween.ScaleTo(Stars[i].gameObject, iTween.Hash("scale", Vector3.one * 1, "time", 0.5f, "delay", 0.3f * i, "easetype", iTween.EaseType.easeOutBack));
                }
            }
            else
            {
                if (IsAnimate)
                {
                    Stars[i].gameObject.active = false;
                }
                else {
                    Stars[i].SetSprite(StarClips.frameInfos[1].atlas, StarClips.frameInfos[1].index);
                }
            }
        }
    }
}
