using UnityEngine;

/// <summary>
/// The "combo link" label that pops up over a character when combos are linked.
/// </summary>
public class ComboLinkLabelEffect : EffectBase
{
	public void Play(CharacterBase owner, float scale)
	{
		transform.position = owner.CacheTrans.position.MergeY(owner.GetMaxBounds().y);
		transform.localScale = Vector3.one * scale;
		Play();
	}
}
