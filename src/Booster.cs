/*
 * An indestructible stage booster that, like Block, spawns its wall prefab as a separate object
 * linked back through BoosterCollider and keeps its own collider turned off.
 */
using UnityEngine;

public class Booster : StageGimmick
{
    [SerializeField]
    GameObject wall;
    GameObject wallCollider;

    public void OnRestored()
    {
        base.OnRestored();
    }

    protected override bool ShowHPRing
    {
        get { return false; }
    }

    protected override bool CanKnockBack
    {
        get { return false; }
    }

    protected override bool IsDestroyable
    {
        get { return false; }
    }

    protected override bool ShowDamageNumber
    {
        get { return false; }
    }

    public override void OnStageGimmickCollisionEnter(CharacterBase attacker, CharacterCollisionInfo info)
    {
    }

    public override void Init(CharacterBase owner, GIMMICK_TYPE type, GimmickResource resource)
    {
        base.Init(owner, type, resource);

        // The wall is not parented to the booster, so OnDestroy has to destroy it.
        wallCollider = (GameObject)Instantiate(this.wall);
        wallCollider.transform.position = this.transform.position;
        wallCollider.GetComponent<BoosterCollider>().Owner = this;

        this.CacheCollider.enabled = false;
    }

    private void Awake()
    {

    }

    /// <summary>
    /// Left empty, so a kill never removes the booster from the stage; its wall lives until
    /// OnDestroy.
    /// </summary>
    public override void Kill(CharacterBase attacker)
    {
    }

    public override void OnDestroy()
    {
        Destroy(wallCollider);
    }
}
