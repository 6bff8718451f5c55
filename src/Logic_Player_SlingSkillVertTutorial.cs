/*
 * Holds the target direction and power for a vertical tutorial sling attack, logs each result and
 * passes it on through OnSuccess or OnFailed. Success destroys the component, while failure leaves
 * it in place so later attempts are still reported.
 */
using UnityEngine;

public class Logic_Player_SlingSkillVertTutorial : Logic_Character_Base {
    //シューティングスター発動方向
    public Vector3 AttackDirection;
    //シューティングスター威力
    public float Power;

    public System.Action OnSuccess;
    public System.Action OnFailed;
    
    //チュートリアル初期化
    public override void Init (CharacterParameter parameter)
    {

    }

    // Use this for initialization
    void Start () {
    }

    void OnDestroy()
    {
    }

    public void OnAttackSucceeded()
    {
        Debug.Log("****tutorial attack success");
        if(OnSuccess != null)
        {
            OnSuccess();
        }

        Destroy(this);
    }

    public void OnAttackFailed(Vector3 attackDirection, float power)
    {
        Debug.Log("****tutorial attack failure: " + attackDirection + "," + power);
        if(OnFailed != null)
        {
            OnFailed();
        }
    }
}
