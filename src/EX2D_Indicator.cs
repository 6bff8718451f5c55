/*
 * An indicator sprite follows its owner on screen. At Start the owner defaults to the parent, an
 * exViewportPosition is found or added, the indicator moves under the indicator manager, and it
 * and its child sprites render through the manager's camera. Each frame the owner's position is
 * projected with the main camera and offset by Margin, and the indicator destroys itself once its
 * owner is gone.
 */
using UnityEngine;

public class EX2D_Indicator : MonoBehaviour
{

    public Vector2 Margin = new Vector2();
    public float ZPosition = 0.0f;

    public Transform OwnerTransform = null;

    private exViewportPosition mViewPortPosition = null;

    // Use this for initialization
    void Start()
    {

        if (OwnerTransform == null)
        {
            OwnerTransform = transform.parent;
        }

        mViewPortPosition = GetComponent<exViewportPosition>();
        if (mViewPortPosition == null)
        {
            mViewPortPosition = gameObject.AddComponent<exViewportPosition>();
        }

        // Done after the owner defaults to the parent, so the original parent is kept before
        // reparenting.
        transform.parent = EX2D_IndicatorManager.GetInstance().transform;

        GetComponent<exSpriteBase>().renderCamera = EX2D_IndicatorManager.GetInstance().RenderCamera;

        foreach (exSpriteBase base2d in GetComponentsInChildren<exSpriteBase>())
        {
            base2d.renderCamera = EX2D_IndicatorManager.GetInstance().RenderCamera;
        }

    }

    // Update is called once per frame
    void Update()
    {

        if (OwnerTransform == null)
        {
            Destroy(gameObject);
            return;
        }

        Vector2 viewpos = Camera.mainCamera.WorldToViewportPoint(OwnerTransform.position);

        // Margin is in viewport units, where 0 to 1 spans the screen.
        viewpos += Margin;

        mViewPortPosition.x = viewpos.x;
        mViewPortPosition.y = viewpos.y;

    }

}
