/*
 * Spawns and explodes the mushroom's small mushrooms on top of ChildSprinkler. SpawnChild creates
 * each one at the SmallMushroomSpawnPoint child with 1 HP and registers it as a stage object.
 * GetSmallMushroomsNearPlayer finds living ones with a living, active friend within 5 units.
 * ExplodeSmallMushrooms detonates them in order, then unregisters and destroys each one.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class Mushroom_SmallMushroomScatter : ChildSprinkler
{
    const string SMALL_MUSHROOM_SPAWN_POINT_NAME = "SmallMushroomSpawnPoint";

    Transform _spawnPointTrans;

	public Mushroom Owner { get; private set; }

    public SmallMushroom[] GetSmallMushroomsNearPlayer()
    {
        return
			Children.Existing()
				.Components<SmallMushroom>()
				.Where( x => x.HP > 0 )
				.Select( smallMushroom => new { smallMushroom, sphere = new Sphere( smallMushroom.CacheTrans.position, 5 ) } )
				.Where( a =>
					a.sphere.StageObjectsIntersectsWith()
						.Friends<StageObjectBase>()
						.Alive<StageObjectBase>()
						.GameObjects()
						.Where( go => go.activeInHierarchy )
						.Any() )
				.Select( a => a.smallMushroom )
				.ToArray();
    }

	public YieldInstruction ExplodeSmallMushrooms( SmallMushroom[] smallMushrooms, System.Action<CharacterBase> onExplosionHit )
	{
		return StartCoroutine( _ExplodeSmallMushrooms( smallMushrooms, onExplosionHit ) );
	}

	IEnumerator _ExplodeSmallMushrooms( SmallMushroom[] smallMushrooms, System.Action<CharacterBase> onExplosionHit )
	{
		foreach( var smallMushroom in smallMushrooms ){
			Sphere sphere = new Sphere( smallMushroom.CacheTrans.position, 5f );
			// The range check repeats at explosion time, because earlier blasts may have killed or
			// moved friends. A mushroom with nobody left nearby is skipped and stays in Children.
			if( sphere.StageObjectsIntersectsWith()
					.Friends<StageObjectBase>()
						.Alive<StageObjectBase>()
						.GameObjects()
						.Where(
							go =>
							go.activeInHierarchy ).Any() ){
				// Waits for this explosion to finish before starting the next, so the blasts
				// happen one after another.
				yield return smallMushroom.Explode( onExplosionHit );
				
				// The small mushroom is removed from Children and the stage manager before it is
				// destroyed, so neither keeps listing a destroyed object.
				Children.Remove( smallMushroom.gameObject );
				StageObjectManager.I.RemoveStageObject( smallMushroom );
				
				Destroy( smallMushroom.gameObject );
			}
		}
	}

    protected override GameObject SpawnChild()
    {
        var pos = _spawnPointTrans.position;

        var smallMushroom = (SmallMushroom)GimmickCreator.Create( Owner.GetSmallMushroomResource(), pos, Owner );
        smallMushroom.HP = 1;
        smallMushroom.MaxHP = 1;
        smallMushroom.Defence = 1f;

        StageObjectManager.I.AddStageObject( smallMushroom );

        return smallMushroom.gameObject;
    }

	void Awake()
    {
		Owner = GetComponent<Mushroom>();

        _spawnPointTrans = transform.Find( SMALL_MUSHROOM_SPAWN_POINT_NAME );

		// Sprinkler settings: a grid size of 3, a radius of 0.8 per child, up to 8 children per
		// shot, and a maximum range of 12.
		GridSize = 3;
		ChildRadius = 0.8f;
		Randomness = 1;
		ChildrenPerOneShot = 8;
		MaxRange = 12f;
    }

}
