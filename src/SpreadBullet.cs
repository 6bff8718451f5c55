/*
 * Turns an effect object into a moving trigger bullet for a SpreadLinkSkill. Prepare needs
 * LinkSkill set first, and it adds a gravity-free rigidbody and a trigger sphere with the skill's
 * radius. When the bullet enters a stage object whose player type differs from Owner's, it shows
 * the damage effect there and damages the object through the skill. It then stops its tweens and
 * hands itself back to the effect manager.
 */
using UnityEngine;

/// <summary>
/// 前方に展開するリンクスキルの弾の情報
/// </summary>
public class SpreadBullet : MonoBehaviour {

    public CharacterBase Owner;

    public SpreadLinkSkill LinkSkill;

    public void Prepare()
    {
        // Unity sends trigger messages only when a rigidbody is involved, so one is added if
        // missing.
        var rigidbody = gameObject.GetComponent<Rigidbody>();
        if( rigidbody == null )
        {
            rigidbody = gameObject.AddComponent<Rigidbody>();
        }
        rigidbody.useGravity = false;

        //あたり判定
        var collider = gameObject.GetComponent<SphereCollider>();
        if (collider == null)
        {
            collider = gameObject.AddComponent<SphereCollider>();
        }
        collider.radius = LinkSkill.Param.Radius;
        collider.isTrigger = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Colliders without a StageObjectBase are passed through.
        if (other.gameObject.GetComponent<StageObjectBase>() != null)
        {

            if (Owner.PlayerType == other.gameObject.GetComponent<StageObjectBase>().PlayerType)
            {
                return;
            }

            // エネミー側がダメージ食らった時に起こるエフェクト
            var effect = Singleton<EffectManager>.I.CreateEffect(LinkSkill.Param.DamageEffectNameKey + LinkSkill.Param.DamageEffectSize);
            effect.transform.position = other.gameObject.transform.position;
            effect.gameObject.SetActive(true);
            var life = effect.GetMaxDuration();
            AIUtil.InvokeAfterSeconds(LinkSkill.Character, () =>
            {
                Singleton<EffectManager>.I.DestroyEffect(effect);
            }, life);

            // ダメージ操作を実行する処理を追加
            var stageObject = other.gameObject.GetComponent<StageObjectBase>();
            LinkSkill.Damage(stageObject, (other.gameObject.GetComponent<StageObjectBase>().CacheTrans.position - effect.transform.position).normalized);

            var e = gameObject.GetComponent<EffectBase>();
            var ts = gameObject.GetComponents<iTween>();

            foreach (var t in ts)
            {
                // Stopping the tweens halts the flight before the effect is returned.
                iTween.Stop(gameObject);
            }

            if (e != null) { Singleton<EffectManager>.I.DestroyEffect(e); }

        }
    }
}
