/*
 * Spreads head and tail colors across a row of BlinkText items and starts them blinking one after
 * another, doing both again each time the component is enabled.
 */
using UnityEngine;

public class TextBlinker : MonoBehaviour
{
	[SerializeField,AutoSet]
	BlinkText[]		blinkText;
	[SerializeField]
	Color				headFrom;
	[SerializeField]
	Color				headTo;
	[SerializeField]
	Color				tailFrom;
	[SerializeField]
	Color				tailTo;

	//entryColor of start and end
	public void SetColors( Color headFrom , Color headTo ,Color tailFrom ,Color tailTo )
	{

		this.headFrom	=	headFrom;
		this.headTo		=	headTo;
		this.tailFrom 	=	tailFrom;
		this.tailTo 	=	tailTo;
		ApplyColors();
	}

	void ApplyColors()
	{
		float factor	=	0.0f;
		foreach (BlinkText text in blinkText) {
			text.from	=	Color.Lerp( headFrom , tailFrom , factor );
			text.to		=	Color.Lerp( headTo  , tailTo   , factor );
			// The factor steps evenly from 0 for the first item to 1 for the last: with four items
			// it runs 0, 1/3, 2/3, 1.
			factor		+=	1.0f/(blinkText.Length-1);
		}
	}

	public void StartBlink( float delay=0.0f )
	{
		float startOffset		=	0.0f;
		foreach (BlinkText text in blinkText) {
			text.SetCurrent(startOffset , true );
			// Each later item starts one delay further back: with 0.1 the offsets are 0, -0.1,
			// -0.2.
			startOffset		-=	delay;
			text.StartBlink();
		}
	}

	void OnEnable()
	{
		ApplyColors();

		StartBlink(0.1f);
	}
}
