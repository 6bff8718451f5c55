// Stand-in for the SmoothMoves skeletal animation plug-in's animation component: drawing bones is
// a renderer's work, so it holds only the animation states and bone colours that callers read.
using UnityEngine;

namespace SmoothMoves
{
    public class BoneAnimation : MonoBehaviour
    {
        public AnimationStateSM[] mAnimationStates = new AnimationStateSM[0];
        public Color[] mColors = new Color[0];
    }

    public class AnimationStateSM
    {
        public float speed = 1f;
    }
}
