 /*
  * Loads the queen bee model from Resources, attaches it under this object on Awake, and lets
  * callers show or hide both together.
  */
 using UnityEngine;
 
 public class QueenBee : MonoBehaviour {
    private readonly string MODEL_PATH = "Model/Monster/bee/QueenBee";
    public Transform CacheTrans;
    public Vector3 m_MoveDir;
    public Vector3 MoveDir
    {
        get { return m_MoveDir; } set { m_MoveDir = value; }
    }
    void Awake() {
        CacheTrans = transform;

        GameObject mObj = Instantiate( Resources.Load( MODEL_PATH ) ) as GameObject;
        Transform mTrans = mObj.transform;
        // Parent first, so the zeroed local position and rotation below put the model exactly at
        // this object's origin.
        mTrans.parent = CacheTrans;
       
        mTrans.localPosition = Vector3.zero;
        mTrans.localRotation = Quaternion.AngleAxis( 0f, Vector3.up );
    }

    public void Init(SubState_Bee_NormalAttack owner) {
    }

    void OnCollisionEnter(Collision info) {
    }

    /// <summary>
    /// Also hides or shows the attached model, since it is a child.
    /// </summary>
    public void SetActive(bool flag) {
        gameObject.SetActive( flag );
    }
 }
