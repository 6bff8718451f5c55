using UnityEngine;

/// <summary>
/// Moves a cut-in camera along the motion of the weapon that is cut in.
/// </summary>
public class CutInCameraController : MonoBehaviour
{
    public CutInCameraMoitonType MotionType { get; private set; }

    public bool IsPlaying { get; private set; }

    public void ChangeMoitonType(CutInCameraMoitonType type)
    {
        MotionType = type;
    }

    public void Play()
    {
        IsPlaying = true;
        var animator = GetComponentInChildren<Animator>();
        if (animator)
        {
            animator.Play(AnimatorHashes.GetHash(MotionType.ToString()));
        }
    }
}
