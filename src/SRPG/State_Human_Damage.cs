/*
 * A character state with empty Start and Update, adding no behaviour.
 */
using UnityEngine;

namespace SRPG
{
	public class State_Human_Damage : State<CharacterBase>
	{
		void Start ()
		{

		}

		void Update ()
		{

		}

	}
}
