/*
 * Shows a count badge with a TextMesh label and a tweened show and hide. SetCount stores the count
 * and deactivates the object when the count is zero or less. Show and Hide return early in that
 * case, so the badge needs a positive count before it can appear.
 */
using UnityEngine;

public class NotificationBadge : MonoBehaviour
{
	[SerializeField]
	private TextMesh textCount;
	[SerializeField]
	private ToggleTransformTweener tween;

	private int cachedCount = 0;

	public void Init()
	{
		textCount.text = string.Empty;
		cachedCount = 0;
		tween.Init();
	}

	public void Show( bool withAnimation )
	{
		if( cachedCount <= 0 )
			return;

		gameObject.SetActive( true );
		// activeInHierarchy is checked after SetActive because an inactive parent keeps the object
		// inactive. In that case the tween is set directly rather than played.
		if( withAnimation && gameObject.activeInHierarchy ) {
			tween.PlayTween( "Show",
							 delegate( GameObject obj ) {
								if( gameObject.activeInHierarchy )
									iTweenEvent.GetEvent( tween.gameObject, "Scale" ).Play();
							} );
		} else {
			tween.Set( "Show" );
			if( gameObject.activeInHierarchy )
				iTweenEvent.GetEvent( tween.gameObject, "Scale" ).Play();
		}
	}

	public void Hide( bool withAnimation )
	{
		if( cachedCount <= 0 )
			return;

		if( withAnimation && gameObject.activeInHierarchy ) {
			tween.PlayTween( "Initial",
							 delegate( GameObject obj ) {
								iTweenEvent.GetEvent( tween.gameObject, "Scale" ).Stop();
								gameObject.SetActive( false );
							} );
		} else {
			tween.Set( "Initial" );
			iTweenEvent.GetEvent( tween.gameObject, "Scale" ).Stop();
			gameObject.SetActive( false );
		}
	}

	public void SetCount( int count )
	{
		cachedCount = count;

		if( cachedCount <= 0 )
			gameObject.SetActive( false );
		else {
			textCount.text = count.ToString();
		}
	}

	public int getCount(){
		return cachedCount;
	}
}
