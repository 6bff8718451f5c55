/*
 * Plays a button's entrance sequence: the button scales up, then its Icon child spins and scales,
 * then the button gets a punch-scale. Each step starts only after the previous step's iTween
 * oncomplete callbacks have run.
 */
using UnityEngine;
using System.Collections;

public class MultiPlayButton : MonoBehaviour 
{
	GameObject m_Icon;

	void Start () 
	{
		if(m_Icon==null)
		{
			m_Icon=transform.FindChild("Icon").gameObject;
		}
		StartCoroutine(IE_ScaleAction());
	}

	public IEnumerator IE_ScaleAction()
	{
		// defferedMax counts the tweens that report completion and defferedCount the callbacks
		// received, and each wait loop spins until the two match.
		int defferedMax=0;
		int defferedCount=0;

		m_Icon.transform.localScale=Vector3.one*1f;
		defferedMax++;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", 1f,"time",0.5f, "easetype",iTween.EaseType.easeOutBack,"oncomplete",
						new System.Action(()=>{
							Debug.Log("OnComplete");
							defferedCount++;
						})
					)
				);

		while(defferedMax != defferedCount)
		{
			yield return null;
		}

		defferedMax++;
		// This rotation has no oncomplete, so only the icon's scale tween ends the next wait.
		iTween.RotateTo(m_Icon,iTween.Hash("z",360f,"time",0.5f, "easetype",iTween.EaseType.easeOutBack));
		iTween.ScaleTo(m_Icon, iTween.Hash("scale", 1f,"time",0.5f, "easetype",iTween.EaseType.easeOutBack,"oncomplete",
						new System.Action(()=>{

							defferedCount++;
						})
					));
		while(defferedMax != defferedCount)
		{
			yield return null;
		}

		iTween.PunchScale(gameObject,Vector3.one*1.2f,0.3f);
	}
}
