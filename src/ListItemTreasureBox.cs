/*
 * Shows a reward as a treasure box that opens to reveal its icon. PlayBoxAnim starts a coroutine
 * by name, and that coroutine plays the open animation, adds an aura and a sound on a first
 * acquisition, then hides the box and scales the icon in with iTween. SkipBoxAnim stops the same
 * named coroutine and forces the same end state at once. SetEquipmentData chooses the box texture
 * from the equipment's rarity band, and LoadImage fills the base item texture asynchronously.
 */
using System;
using System.Collections;
using UnityEngine;

public class ListItemTreasureBox : ListItemReward
{
  [SerializeField]
  private GameObject box;
  [SerializeField]
  private Animation boxAnim;
  [SerializeField]
  private ParticleSystem auraEffect;
  [SerializeField]
  private GameObject icon;
  [SerializeField]
  private Texture C;
  [SerializeField]
  private Texture B;
  [SerializeField]
  private Texture A;
  [SerializeField]
  private Texture S;
  [SerializeField]
  private Texture SS;
  [SerializeField]
  private Texture LE;
  [SerializeField]
  private Renderer boxBottom;
  [SerializeField]
  private Renderer boxTop;

  public void PlayBoxAnim()
  {
    this.StartCoroutine("PlayBoxAnimImpl");
  }

  private IEnumerator PlayBoxAnimImpl()
  {
    this.boxAnim.Play("open");
    yield return new WaitForSeconds(0.1f);
    if (this.IsFirstGet)
    {
      this.auraEffect.Play();
      Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Result_OpenTreasureBox);
      // On a first acquisition the box stays visible for 0.1 + 1.3 = 1.4 s in total; otherwise it
      // stays for 0.1 + 0.4 = 0.5 s.
      yield return new WaitForSeconds(1.3f);
    }
    else
      yield return new WaitForSeconds(0.4f);
    this.box.SetActive(false);
    // The icon scales to unit size over 0.2 s, with back easing that overshoots slightly before
    // settling.
    iTween.ScaleTo(this.icon.gameObject, iTween.Hash(new object[6]
    {
      "scale",
      Vector3.one,
      "easetype",
      iTween.EaseType.easeOutBack,
      "time",
      0.2f
    }));
  }

  public void SkipBoxAnim()
  {
    // The name string must match the one passed to StartCoroutine. The following lines reproduce
    // the coroutine's end state: box hidden, aura cleared and icon at full scale.
    this.StopCoroutine("PlayBoxAnimImpl");
    this.boxAnim.Stop();
    this.auraEffect.Stop();
    this.auraEffect.Clear();
    this.box.SetActive(false);
    iTween.Stop(this.icon.gameObject);
    this.icon.transform.localScale = Vector3.one;
  }

  public override void LoadImage(string modelName)
  {
    this.indicator.Play(Singleton<GUIManager>.I.GUICamera);
    Singleton<HTTPRequest2>.I.LoadImage(modelName, (ImageSuccess) ((image, image_path) =>
    {
      // On a null image the indicator keeps playing and the texture is left as it was.
      if (!(image != null))
        return;
      this.indicator.Stop();
      this.texture.renderer.material.mainTexture = image;
      this.texture.color = Color.white;
      this.texture.Commit();
    }), null, 0.0f, false);
  }

  public override void SetEquipmentData(EquipmentModel equipment, string avator = null, int count = 1)
  {
    base.SetEquipmentData(equipment, avator, count);
    Texture texture = new Texture();
    // Integer division by ten picks the band. For example, rarity 35 gives 3 and texture A, and 60
    // to 69 gives LE. Rarities outside 10 to 69 match no case.
    switch (equipment.rarity / 10)
    {
      case 1:
        texture = this.C;
        break;
      case 2:
        texture = this.B;
        break;
      case 3:
        texture = this.A;
        break;
      case 4:
        texture = this.S;
        break;
      case 5:
        texture = this.SS;
        break;
      case 6:
        texture = this.LE;
        break;
    }
    // If the chosen serialized texture is unassigned, the box materials keep their current
    // texture.
    if (!(texture != null))
      return;
    // The top and bottom halves of the box always receive the same texture.
    this.boxBottom.material.SetTexture("_MainTex", texture);
    this.boxTop.material.SetTexture("_MainTex", texture);
  }
}
