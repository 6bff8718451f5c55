/*
 * Watches the player's move direction and reports when it comes within 10 degrees of
 * AttackDirection, then calls OnSuccess and removes itself. Awake caches the owning Player, Start
 * checks once without firing the side callbacks, and FixedUpdate repeats the check every physics
 * step. The isTooLeft and isTooRight flags make a side callback fire only when the direction
 * crosses to that side, not on every step.
 */
using UnityEngine;

public class Logic_Player_SlingSkillHorTutorial : Logic_Character_Base {
    private bool isTooLeft = false;
    private bool isTooRight = false;

    private Player Owner = null;
    public Vector3 AttackDirection;
    public System.Action OnSuccess;
    public System.Action OnTooLeft;
    public System.Action OnTooRight;
    public override void Init(CharacterParameter chara) {
    }

    void Awake()
    {
        Owner = GetComponent<CharacterBase>() as Player;
    }

    // Use this for initialization
    void Start () {
	   // Start only records which side the direction lies on, so a later FixedUpdate does not
	   // report that same side again.
	   if(Vector3.Angle(Owner.Move.MoveDir, AttackDirection) <= 10.0f)
        {
            OnCorrectDirection();
        }
        else
        {
            if(Owner.Move.MoveDir.x > AttackDirection.x && !isTooLeft)
            {
                isTooLeft = true;
                isTooRight = false;
            }
            else if(Owner.Move.MoveDir.x < AttackDirection.x && !isTooRight)
            {
                isTooRight = true;
                isTooLeft = false;
            }
        }
	}

    void OnDestroy()
    {
    }
	
	void FixedUpdate () {
	    if(Vector3.Angle(Owner.Move.MoveDir, AttackDirection) <= 10.0f)
        {
            OnCorrectDirection();
        }
        else
        {
            if(Owner.Move.MoveDir.x > AttackDirection.x && !isTooLeft)
            {
                isTooLeft = true;
                isTooRight = false;
                OnTooRight();
            }
            else if(Owner.Move.MoveDir.x < AttackDirection.x && !isTooRight)
            {
                isTooRight = true;
                isTooLeft = false;
                OnTooLeft();
            }
        }
	}

    void OnCorrectDirection()
    {
       if(OnSuccess != null)
        {
            OnSuccess();
        }
       Destroy(this);
    }
}
