/*
 * Manages every ParticleSystem under an effect object. At Awake it caches them, caps them when the
 * user setting asks for low-quality effects, and records each system's emission rate so
 * SetRateRatio can scale it later. Update advances a timer, and when auto destroy is on and
 * IsPlaying reports false, it rewinds the particles and hands the effect to EffectManager. Play
 * and OnEnable reset that timer, so LifeTime counts from the last Play or enable.
 */
using UnityEngine;
using System.Linq;

public class EffectBase : MonoBehaviour{

	[SerializeField] private Vector3 m_Offset = Vector3.zero;

  // 持続時間
  [SerializeField] private float  m_Duration= 0f;

	[SerializeField] private bool m_EnableAutoDestroy;
	public bool EnableAutoDestroy{get{return m_EnableAutoDestroy;}set{m_EnableAutoDestroy = value;}}

	[SerializeField] private float m_LifeTime;
	public float LifeTime{get{return m_LifeTime;}set{m_LifeTime = value;}}

	private float m_Timer;

	[SerializeField] private bool m_ChaseTarget;
	public bool ChaseTarget{get{return m_ChaseTarget;}set{m_ChaseTarget = value;}}

	private string m_Path;
	public string Path{get{return m_Path;}set{m_Path = value;}}

	private Transform m_CacheTrans;
	public Transform CacheTrans{get{return m_CacheTrans;}set{m_CacheTrans = value;}}

	private ParticleSystem[] m_CacheParticles;
	public ParticleSystem[] CacheParticle{get{return m_CacheParticles;}set{m_CacheParticles = value;}}

  private float[] m_Originalrate;

  protected virtual void Awake(){
		m_CacheTrans = transform;

		RefreshParticles();

		// Chaser is added only if ChaseTarget is already true at Awake; setting the property later
		// adds nothing.
		if(ChaseTarget && GetComponent<Chaser>() == null){
			gameObject.AddComponent<Chaser>();
		}
	}

	public virtual void RefreshParticles(){
		m_CacheParticles = GetComponentsInChildren<ParticleSystem>();

		if(Singleton<UserSettings>.I.IsHighQualityEffect == false){
			SetLowQualityEffect(m_CacheParticles);
		}

		// The recorded rates share indices with m_CacheParticles, so RefreshParticles must run
		// again whenever the child systems change.
		m_Originalrate = new float[m_CacheParticles.Length];

		for(int i = 0; i < m_Originalrate.Length; i++){
			m_Originalrate[i] = m_CacheParticles[i].emissionRate;
		}
	}

	// パーティクルを軽量化する
	protected virtual void SetLowQualityEffect(ParticleSystem[] cacheParticle) {
		foreach (var particle in cacheParticle) {
			// Allows each system at most one live particle at a time.
			particle.maxParticles = 1;
		}
	}

	// 持続時間を返す
  public float GetMaxDuration() {
    // パーティクルがアタッチされているか調べる
    if( CacheParticle.Where( (x)=>{ return x != null; } ).Any() == false ) {
      // With no non-null system, the inspector duration is returned. Otherwise the result is the
      // larger of that duration and the longest system duration plus startLifetime. For example,
      // m_Duration 1 with systems of 2+1.5 and 1+0.5 gives max(1, 3.5) = 3.5.
      return m_Duration;
    }

    // duration + startLifeTime
    return Mathf.Max( m_Duration, CacheParticle.Where( (x)=>{ return x != null; } ).Select( (p)=>{ return p.duration + p.startLifetime; } ).Max() );
  }

	protected virtual void Update(){
		m_Timer += Time.deltaTime;

    // ループしないエフェクト
		if(m_EnableAutoDestroy && (!IsPlaying())){
			foreach(ParticleSystem particle in m_CacheParticles){
				if(!particle) continue;
				particle.time = 0f;

			}
			Singleton<EffectManager>.I.DestroyEffect(this);		   
		}
	}

	public void ClearLocal(){
		// Puts the effect back at its configured offset with no local rotation.
		m_CacheTrans.localPosition = m_Offset;
		m_CacheTrans.localRotation = Quaternion.identity;
	}

  public virtual void SetRateRatio( float t ) {
		for(int i = 0; i < m_Originalrate.Length; i++){
  	  // t scales the recorded original rate rather than the current one, so calls do not compound.
  	  // For example, an original rate of 20 and t=0.5 give 10.
  	  m_CacheParticles[ i ].emissionRate = m_Originalrate[ i ] * t;
		}
  }

	public virtual bool IsPlaying(){
		// A positive LifeTime ends playing once the timer passes it, even while particles still
		// run. A LifeTime of 0 or less leaves only the particle state to decide.
		if(m_LifeTime > 0.0f && m_Timer > m_LifeTime){
			return false;
		}
		// One running system is enough to count as playing. Null entries are ignored, and an
		// effect with no systems reports not playing.
		foreach(ParticleSystem particle in m_CacheParticles){
			if(!particle) continue;
      if( particle.isPlaying ) {
				return true;
			}
		}
		return false;
	}

	public virtual bool IsStop(){
		foreach(ParticleSystem particle in m_CacheParticles){
			if(!particle) continue;
			// Every non-null system must be stopped. Paused systems are neither playing nor
			// stopped, so they make IsStop false while IsPlaying also returns false.
			if(!particle.isStopped){
				return false;
			}
		}
		return true;
	}

	public virtual void Play(){
		foreach(ParticleSystem particle in m_CacheParticles){
			if(!particle) continue;
			particle.Play();
		}
		m_Timer = 0.0f;
	}

	public virtual void Stop(){
		foreach(ParticleSystem particle in m_CacheParticles){
			if(particle != null){
				particle.Stop();
				// Clear removes particles already emitted, so the effect vanishes at once instead
				// of fading out.
				particle.Clear();
			}
		}
	}

	void OnEnable(){
		m_Timer = 0.0f;
	}
}
