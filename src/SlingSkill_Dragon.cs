/*
 * Blast skill with a dragon hit effect and cosmo background. Its hit and bullet prefabs come from
 * the AssetMap and are registered with the effect manager under the skill's paths. It deals 8
 * hits, and its effect lingers 3.8 s.
 */
using UnityEngine;

public class SlingSkill_Dragon : SlingSkill_BlastBase
{
	public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01";} } 
	
    protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/skill_dragon"; } }
    protected override float SPLASH_ATTACK_RADIUS { get{return 4.5f;} }
	
	public override bool PrepareAssets()
	{
		GameObject hit = AssetMap.GetAsset<GameObject>("Hit");
		GameObject bullet  = AssetMap.GetAsset<GameObject>("Bullet");
		
		if ( null == hit || null == bullet )
			return false;
		
		// Hit is registered before bullet, and a failure at either step unregisters both paths
		// before returning false.
		if ( false == Singleton<EffectManager>.I.RegisterEffect( hit , EFFECT_PATH , 5) )
		{
			// エラー登録しようとしていたエフェクトをアンロード
			UnprepareAssets();
			
			return false;
		}		
		
		if ( false == Singleton<EffectManager>.I.RegisterEffect( bullet , EFFECT_BULLET_PATH , 5) )
		{
			// エラー登録しようとしていたエフェクトをアンロード
			UnprepareAssets();
			
			return false;
		}

		return true;
	}
	
	/// @override
	public override void UnprepareAssets()
	{
		Singleton<EffectManager>.I.UnregisterEffect( EFFECT_BULLET_PATH );
		Singleton<EffectManager>.I.UnregisterEffect( EFFECT_PATH );
	}
	
	
	protected override int ATTACK_NUM
	{
		get { return 8; }
	}
	
	protected float ATTACK_INTERVAL
	{
		get { return 0.5f; }
	}
	
	protected override float DESTROY_TIME
	{
		get { return 3.8f; }
	}
}
