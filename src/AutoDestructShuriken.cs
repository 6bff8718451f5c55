/*
 * Every half second, checks whether the attached particle system or any of its child systems still
 * has live particles, and destroys the game object once none do, unless OnlyDeactivate is set.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDestructShuriken : MonoBehaviour {

	public bool OnlyDeactivate;	
	
	void OnEnable()	{
		// Unity stops coroutines when the object is disabled, so starting this on each enable
		// resumes the polling after reactivation.
		StartCoroutine("CheckIfAlive");
	}
	
	IEnumerator CheckIfAlive ()	{
		if (!particleSystem)
    {
        Destroy(gameObject);
    }
		else	{
			bool isDestroyed = false;
			while(true) {
				yield return new WaitForSeconds(0.5f);
				if(!particleSystem.IsAlive(true)) {
					if(OnlyDeactivate) {
					}
					else {
						Destroy(this.gameObject);
					}
					isDestroyed = true;
					break;
				}
			}

			if (isDestroyed == false && !OnlyDeactivate) {
				Destroy(this.gameObject);
			}
		}
	}
}
