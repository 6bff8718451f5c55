/*
 * Holds the direction and power for a tutorial sling attack and passes the attack result on
 * through OnSuccess or OnFailed. Either result destroys this component afterwards.
 */
using UnityEngine;

public class Logic_Player_SlingSkillTutorial : Logic_Character_Base {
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
        if(OnSuccess != null)
        {
            OnSuccess();
        }

        Destroy(this);
    }

    public void OnAttackFailed(Vector3 attackDirection, float power)
    {
        if(OnFailed != null)
        {
            OnFailed();
        }

        Destroy(this);
    }
}
