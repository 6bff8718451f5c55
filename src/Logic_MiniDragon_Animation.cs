/*
 * Empty MiniDragon animation class; all behaviour comes from CharacterAnimation.
 */
using UnityEngine;

public class Logic_MiniDragon_Animation : CharacterAnimation
{
}
