/*
 * Plays the ballista's death: a die sound, a second sound two seconds later, and a frozen
 * rigidbody. The broken model and the NakaNoHito object are then placed at the ballista's pose and
 * flung with random impulses. Finally the ballista's own object is hidden, and both spawned
 * objects are destroyed after five seconds.
 */
using System;
using System.Linq;
using UnityEngine;

[StationaryState]
public class BallistaDieState : StateWithSession
{
    const string slimePath = "Prefabs/Battle/Monster/Ballista/NakaNoHito";

    // Properties
    public new Ballista Owner { get { return (Ballista)base.Owner; } }

    // Methods
    public override void OnEnter()
    {
        base.OnEnter();

        Singleton<Sounds>.I.PlaySE(Owner.SEParam.GetClip(Owner.SEParam.Die));
        UnityUtils.InvokeAfterSeconds(this, 2.0f, () =>
        {
            Singleton<Sounds>.I.PlaySE(Owner.SEParam.GetClip(Owner.SEParam.Nakanohito));
        });

        Owner.StopRigidbody();
        Owner.FreezeRigidbody();

        var brokenBallistaObj = Owner.BrokenBallista;
        brokenBallistaObj.transform.position = Owner.CacheTrans.position;
        brokenBallistaObj.transform.rotation = Owner.CacheTrans.rotation;
        // The broken model's first child holds the parts, and each of its children becomes a
        // separate physics piece.
        var brokenBallistaPrts = brokenBallistaObj.transform.Cast<Transform>().First();
        foreach (var prt in brokenBallistaPrts.Cast<Transform>())
        {
            prt.gameObject.AddComponent<MeshCollider>();
            var rb = prt.gameObject.AddComponent<Rigidbody>();
            // parts_04 still gets a collider and rigidbody but is hidden.
            if (prt.name == "parts_04") prt.gameObject.SetActive(false);

            var dir = UnityEngine.Random.onUnitSphere;
            // Forces the launch upward: y becomes non-negative and doubled, so (0.6, -0.8, 0)
            // becomes (0.6, 1.6, 0) and then (180, 480, 0).
            dir.y = Mathf.Abs(dir.y) * 2;
            dir *= 300;
            rb.AddForce(dir, ForceMode.VelocityChange);
            rb.AddTorque(UnityEngine.Random.onUnitSphere * 100, ForceMode.VelocityChange);
        }

        var nakanohitoObj = Owner.Nakanohito;
        nakanohitoObj.transform.position = Owner.CacheTrans.position + (Vector3.up * 1.5f);
        nakanohitoObj.transform.rotation = Owner.CacheTrans.rotation;
        // A random horizontal direction scaled to 300 (shorter if the sphere point was near
        // vertical), plus 500 straight up, so the figure always flies upward.
        var dir2 = Vector3Utils.ProjectOnPlane(UnityEngine.Random.onUnitSphere, Vector3.up) * 300;
        dir2.y = dir2.y + 500;
        nakanohitoObj.rigidbody.AddForce(dir2, ForceMode.VelocityChange);
        nakanohitoObj.rigidbody.AddTorque(UnityEngine.Random.onUnitSphere * 1000, ForceMode.VelocityChange);

        gameObject.SetActive(false);

        Destroy(brokenBallistaObj, 5);
        Destroy(nakanohitoObj, 5);
    }
}
