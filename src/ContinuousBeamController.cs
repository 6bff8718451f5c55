/*
 * Redraws a straight beam every frame from the object's local origin along its forward axis. Line
 * width, particle size and particle alpha scale with power, and particle lifetime stretches with
 * distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContinuousBeamController : MonoBehaviour
{
    
	public float distance;
	
	[SerializeField]
	LineRenderer beamLine;
	[SerializeField]
	ParticleSystem beamParticle;
	[SerializeField]
	List<ParticleSystem> sourceParticles;

	public float defaultBeamWidth = 4.0f;
	public float power = 1.0f;
	public float oneUnitPerSecond = 0.06f;

	Color startColor;
	
	void Start () {
		startColor = beamParticle.startColor;
	}

	void Update () {
		beamLine.SetPosition(0,Vector3.zero);
		beamLine.SetPosition(1,Vector3.forward * distance);
		beamLine.SetWidth(defaultBeamWidth * power, defaultBeamWidth * power);
		// Lifetime grows linearly with length; for example, distance 50 at 0.06 gives 3 seconds.
		beamParticle.startLifetime = distance * oneUnitPerSecond;
		beamParticle.transform.localScale = Vector3.one * power;
		beamParticle.startColor = new Color(
			startColor.r,startColor.g,startColor.b,power
		);
		beamParticle.Simulate(Time.time);
	}
}
