/*
 * Moves SliderObject down from TopPositionY by a fraction (0 to 1) of the top-to-bottom distance.
 * With top 100 and bottom -100, rate 0.25 places it at 50.
 */
using UnityEngine;

public class VerticalSlider : MonoBehaviour
{
    public GameObject SliderObject;
    public float TopPositionY;
    public float BottomPositionY;

    float height;
    void Start()
    {
        height = Mathf.Abs(TopPositionY - BottomPositionY);
    }

	public void SetSliderPosition(float rate)
    {
        var per = Mathf.Clamp(rate, 0f, 1f);
        var pos = SliderObject.transform.localPosition;
        float h = height * per;
        pos.y = TopPositionY - h;
        SliderObject.transform.localPosition = pos;
    }
}
