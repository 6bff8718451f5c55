/*
 * Empty subclass; dragon effects are those of Logic_Character_Effect.
 */
using UnityEngine;

public class Logic_Dragon_Effect : Logic_Character_Effect 
{

}
