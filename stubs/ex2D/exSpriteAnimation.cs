// Stand-in for the ex2D sprite kit's frame animation: a clip's frames are shown on the sprite of
// the same object one after another over the frame loop's time, and the clip ends on its last frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class exSpriteAnimation : MonoBehaviour
{
    public exSpriteAnimClip defaultAnimation;
    public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();

    exSpriteAnimClip current;
    int frame;
    float shown;
    bool playing;

    public void Play(string name)
    {
        SetFrame(name, 0);
        playing = current != null;
    }

    // Shows one frame of the named clip and holds it there (a pick from the clip's frames, as a digit's).
    public void SetFrame(string name, int index)
    {
        current = defaultAnimation != null && defaultAnimation.name == name ? defaultAnimation : animations.Find(c => c != null && c.name == name);
        frame = index;
        shown = 0f;
        playing = false;
        Show();
    }

    // Lifts a pause, which the stand-in never makes: a frame set stays.
    public void Resume() { }

    void Update()
    {
        if (!playing) return;
        shown += Time.deltaTime;
        while (playing && frame < current.frameInfos.Count && shown >= current.frameInfos[frame].length)
        {
            shown -= current.frameInfos[frame].length;
            if (frame + 1 < current.frameInfos.Count) { frame++; Show(); }
            else playing = false;
        }
    }

    void Show()
    {
        exSprite sprite = GetComponent<exSprite>();
        if (current == null || sprite == null || frame < 0 || frame >= current.frameInfos.Count) return;
        sprite.SetSprite(current.frameInfos[frame].atlas, current.frameInfos[frame].index);
    }
}

// The kit's animation clip asset: its frames, each an atlas element shown for a length of time.
public class exSpriteAnimClip : ScriptableObject
{
    [Serializable]
    public class FrameInfo
    {
        public exAtlas atlas;
        public int index;
        public float length = 0.1f;
    }

    public List<FrameInfo> frameInfos = new List<FrameInfo>();
}
