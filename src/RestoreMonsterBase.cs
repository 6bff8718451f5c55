using UnityEngine;

/// <summary>
/// Base for a monster that is built again when a saved battle is restored; the subclass makes its
/// parameter in SetParameter.
/// </summary>
public abstract class RestoreMonsterBase : MonoBehaviour
{
	protected MonsterParameter Parameter { get; set; }

	protected abstract void SetParameter();
}
