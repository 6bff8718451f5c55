/*
 * Scene singleton holding the character list and five serialized weapon animator controllers,
 * which are exposed as an array; Initialize does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterManager : Singleton<CharacterManager>
{
	//人の管理クラス
	public List<Character> Characteres;

	[SerializeField]
	private RuntimeAnimatorController[] m_WeaponAnimatorController = new RuntimeAnimatorController[5];
	public RuntimeAnimatorController[] WeaponAnimationController { get{ return m_WeaponAnimatorController; }}

	
	protected override void Initialize()
	{						
	}
}
