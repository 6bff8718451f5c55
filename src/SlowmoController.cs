/*
 * Eases Time.timeScale toward a target with iTween, then back to 1 over the same duration, keeping
 * the physics step in proportion. IsRunning stays true until the return to 1 completes.
 */
using System;
using System.Linq;
using UnityEngine;

public class SlowmoController : Singleton<SlowmoController>
{
    protected override void Initialize()
    {
        
    }


	public bool IsRunning { get; private set; }

	public float FixedTimeScale
	{
		get
		{
			if (Time.timeScale != 0)
			{
				return 1.0f / Time.timeScale;
			}
			//Timescaleが0のとき、「fixedDeltaTime/Timescale」が0除算になるので
			//デバッグログが出力されるのを回避するため0を代入している
			return 0;
		}
	}

	public void Slow(float speed,float duration)
	{
		IsRunning=true;
		if(speed==0.0f)
		{
			// A zero target is raised to 0.001, so the target is never exactly zero.
			speed=0.001f;
		}

		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash(
			"time", duration,
			"from", Time.timeScale,
			"to", speed,
			"easetype", speed==1.0f ? iTween.EaseType.easeInCirc : iTween.EaseType.easeOutCirc,
			"onupdate", (Action<float>)((value) =>
			{
				Time.timeScale=value;
				// The fixed step scales with the time scale: a value of 0.5 gives 0.01.
				Time.fixedDeltaTime=value * 0.02f;
			}),
			"oncomplete", (Action)(() =>
			{
				if (speed != 1.0f)
				{
					Slow(1.0f, duration);
				}
				else if(speed==1.0f)
				{ 
					IsRunning=false;
				}
			})));
	}
}
