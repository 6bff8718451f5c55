/*
 * Sets a sling arrow's length by scaling the cached exSpriteBorder's height from a fraction, and
 * shows or hides the arrow.
 */
using UnityEngine;

public class SlingArrowRenderer : MonoBehaviour
{

    private exSpriteBorder CacheBorder;
    private readonly float MAX_LENGTH = 400f;

    void Awake ()
    {
        CacheBorder = GetComponent<exSpriteBorder>();
    }

    public void SetActive (bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    public void SetLength (float percent)
    {
        // For example, a percent of 0.5 gives a height of 200.
        CacheBorder.height = MAX_LENGTH * percent;
        CacheBorder.Commit();
    }
}
