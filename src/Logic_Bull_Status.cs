/*
 * Bull status with no additions to the monster status behaviour.
 */
using UnityEngine;

public class Logic_Bull_Status : Logic_Monster_Status
{
	
}
