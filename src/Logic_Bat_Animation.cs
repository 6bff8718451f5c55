/*
 * An animation component for the bat that adds nothing to CharacterAnimation.
 */
using UnityEngine;


public class Logic_Bat_Animation : CharacterAnimation
{

}
