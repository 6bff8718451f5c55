/*
 * Recipe variant of the reward cell with a reveal animation. PlayRecipeAnim plays the aura
 * particles and a sound, waits 1.3 seconds, then scales the icon to full size. SkipRecipeAnim cuts
 * this short and jumps to the final state. Its LoadImage override sets the texture but does not
 * enable the renderer.
 */
using System.Collections;
using UnityEngine;

public class ListItemRewardRecipe : ListItemReward {

    #region SerializeField

    [SerializeField] private ParticleSystem auraEffect;
    [SerializeField] private GameObject icon;

    #endregion

    #region Public Methods

    public void PlayRecipeAnim() {
        // The coroutine is started by name so that SkipRecipeAnim can stop it with the same name.
        this.StartCoroutine("PlayRecipeAnimImpl");
    }

    #endregion

    #region Private Methods

    IEnumerator PlayRecipeAnimImpl() {
        this.auraEffect.Play();
        Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Result_OpenTreasureBox);
        yield return new WaitForSeconds(1.3f);
        
        iTween.ScaleTo(this.icon.gameObject, iTween.Hash(
            "scale", Vector3.one,
            "easetype", iTween.EaseType.easeOutBack,
            "time", 0.2f
        ));
    }

	public void SkipRecipeAnim() {
		this.StopCoroutine ("PlayRecipeAnimImpl");
		this.auraEffect.Stop ();
		this.auraEffect.Clear ();
		iTween.Stop (this.icon.gameObject);
		// The scale is set directly because the stopped tween may leave the icon partway through.
		this.icon.transform.localScale = Vector3.one;
	}
	
	public override void LoadImage(string modelName) {
		
		indicator.Play(GUIManager.I.GUICamera);
		
		Singleton<HTTPRequest2>.I.LoadImage(modelName, (Texture2D image, string image_path) => {
			if (image != null) {
			    indicator.Stop ();
				
				this.texture.renderer.material.mainTexture = image;
				this.texture.color = Color.white;
				this.texture.Commit ();
			}
		}, null, 0f, false);
	}

    #endregion

}
