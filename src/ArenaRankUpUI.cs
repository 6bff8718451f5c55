/*
 * Loads a rank-up animation prefab through ResourceManager, creates one instance of it under this
 * object and plays it. Callers run LoadPrefab, then Initialize, then Show. Show's returned
 * coroutine ends when the shared showing flag turns false. Hide clears it after the close button
 * is pressed, and Run clears it at once when no instance exists. Full-screen mode adds a
 * background fade in and out, pauses and restores the BGM, and shows a close button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArenaRankUpUI : MonoBehaviour
{
	[SerializeField]
	SpriteColorAnimation bgFadeIn;

	[SerializeField]
	SpriteColorAnimation bgFadeOut;

	[SerializeField]
	GameObject closeButton;

	[SerializeField]
	UIAnimationBase closeButtonAppearAnimation;

	RankUpDirection rankUpDirection;
	GameObject rankupPrefab;

	/// <summary>
	/// True once the load callback has received a non-null resource for the prefab path.
	/// </summary>
	public bool isShowable { get { return rankupPrefab != null; } }

	public Coroutine LoadPrefab()
	{
		return StartCoroutine(LoadRankUpAssetBundle());
	}

	IEnumerator LoadRankUpAssetBundle()
	{
		// The load callback clears this flag, so the coroutine ends only after ResourceManager
		// reports back, whether or not the resource was found.
		bool wait = true;
		Singleton<ResourceManager>.I.Load(
			new List<LoadCommand> { new LoadCommand("ranking/RankUpDirection", 1, false) },
			resources=>
			{
				wait = false;
				ResourceHolder res;
				if(resources.TryGetValue("ranking/RankUpDirection", out res) &&
				   res != null)
				{
					rankupPrefab = res.Resource as GameObject;
				}
			}, null, null);

		while(wait)yield return null;
	}

	void CheckAndInstantiateAnimation()
	{
		// Creates the instance only once, so later Initialize calls reuse it until Hide destroys
		// it.
		if(rankUpDirection == null &&
		   rankupPrefab != null)
		{
			GameObject rankupInstance = (GameObject)Instantiate(rankupPrefab);

			Renderer[] renderers = rankupInstance.GetComponentsInChildren<Renderer>();
			foreach(Renderer renderer in renderers)
			{
				if(renderer.sharedMaterial)
				{
					// Gives each shared material the shader that Shader.Find returns for the same
					// shader name.
					renderer.sharedMaterial.shader = Shader.Find(renderer.sharedMaterial.shader.name);
				}
			}

			rankUpDirection = rankupInstance.GetComponent<RankUpDirection>();
			rankUpDirection.transform.parent = transform;
			// Kept far out of view until Run moves it to the origin and plays it.
			rankUpDirection.transform.position = new Vector3(10000, 10000, -10000);
		}
	}

	bool fullScreen = true;

	public void Initialize(int prevRank, int currentRank, bool fullScreen)
	{
		this.fullScreen = fullScreen;

		CheckAndInstantiateAnimation();

		bgFadeIn.gameObject.renderer.sharedMaterial.mainTexture =
			bgFadeIn.gameObject.renderer.sharedMaterial.mainTexture;
		closeButton.SetActive(false);
		rankUpDirection.SetRanks(prevRank, currentRank);
		rankUpDirection.EnableParticleEffects(fullScreen);
	}

	public Coroutine Show()
	{
		// WaitToClose polls this flag, so the coroutine returned below finishes only when Hide or
		// Run clears it.
		showing = true;
		StartCoroutine(Run());

		return StartCoroutine(WaitToClose());
	}

	IEnumerator WaitToClose()
	{
		while(showing)
		{
			yield return null;
		}
	}

	IEnumerator Run()
	{
		if(rankUpDirection != null)
		{
			// Stays ERROR when Sounds is absent, and FadeInBGM is then skipped by the same null
			// check.
			BGMClips currentBGM = BGMClips.ERROR;
			if(fullScreen)
			{
				if(Singleton<Sounds>.I != null)
				{
					currentBGM = Singleton<Sounds>.I.CurrentBGMId;
					Singleton<Sounds>.I.FadeOutBGM(0.3f, null, false);
				}
				yield return bgFadeIn.Play();
			}

			rankUpDirection.transform.position = Vector3.zero;
			rankUpDirection.transform.localScale = Vector3.one;

			yield return rankUpDirection.Play();
			yield return new WaitForSeconds(0.3f);

			if(fullScreen)
			{
				closeButton.SetActive(true);
				closeButtonAppearAnimation.Play();

				if(Singleton<Sounds>.I != null)
				{
					// Waits 0.6 seconds after the close button appears, then fades the saved BGM
					// back in over 0.4 seconds.
					yield return new WaitForSeconds(0.6f);
					Singleton<Sounds>.I.FadeInBGM(currentBGM, 0.4f);
				}
			}
		}
		else
		{
			showing = false;
		}
	}

	void Update()
	{
		if(rankUpDirection != null)
		{
			// Holding the primary button plays the background fade and the animation at double
			// speed, and releasing it sets both back to 1.
			if(Input.GetMouseButtonDown(0))
			{
				bgFadeIn.speed =
				rankUpDirection.speed = 2f;
			}

			if(Input.GetMouseButtonUp(0))
			{
				bgFadeIn.speed =
				rankUpDirection.speed = 1f;
			}
		}
	}

	IEnumerator Hide()
	{
		yield return rankUpDirection.Close();
		if(fullScreen)
		{
			yield return bgFadeOut.Play();
		}

		Destroy(rankUpDirection.gameObject);

		showing = false;
	}

	bool showing = true;

	public void OnPressCloseButton()
	{
		// Deactivating the button before Hide starts keeps it from being pressed again while the
		// close runs.
		closeButton.SetActive(false);
		StartCoroutine(Hide());
	}
}
