/*
 * Base class for iTween punch tweens configured in the inspector. Init records the local transform
 * as defaults, and the subclass chooses which of them ResetTween restores. Play stops the named
 * tween, restores those defaults, builds the hash and passes it to the subclass's PlayImpl. When a
 * non-looping tween completes, the callback restores the defaults again and raises
 * AnimationCompleted.
 */
using UnityEngine;
using System.Collections;

public abstract class PunchTweenWrapperBase : MonoBehaviour
{
	[SerializeField]
	private string name;
	
	[SerializeField]
	private bool playAutomatically;

	[SerializeField]
	private Vector3 amount = Vector3.zero;
	
	[SerializeField]
	private float time;
	
	[SerializeField]
	private iTween.LoopType looptype = iTween.LoopType.none;

	private Hashtable _resultHash = null;
	protected Hashtable ResultHash { get { return _resultHash; } }

	protected bool resetPosition = false;
	protected bool resetScale = false;
	protected bool resetRotation = false;
	
	private Vector3 defaultPosition = Vector3.zero;
	private Vector3 defaultScale = Vector3.zero;
	private Quaternion defaultRotation;

	public event System.Action AnimationCompleted = null;

	protected abstract void InitImpl();
	protected abstract void PlayImpl();

	private void Awake()
	{
		Init();
	}

	public void Init()
	{
		defaultPosition = transform.localPosition;
		defaultScale = transform.localScale;
		defaultRotation = transform.localRotation;

		iTween.Init(gameObject);
		
		// Runs after the defaults are stored, so the subclass only sets which of them get
		// restored.
		InitImpl();
	}
	
	private void Start()
	{		
		// An empty name becomes "PunchTween", giving StopByName in ResetTween a name to match.
		if (string.IsNullOrEmpty(name))
		{	name = "PunchTween";}
		
		// name で待っててもStopByName()で
		// コリコリ止まってしまってどうしようもないので　苦肉の策
		AssignDummyTween();
		
		if (playAutomatically)
		{	Play();}
	}
	
	public void ResetTween()
	{	
		iTween.StopByName(gameObject, name);
		
		if (resetScale)
		{	transform.localScale = defaultScale;}
		
		if (resetPosition)
		{	transform.localPosition = defaultPosition;}
		
		if (resetRotation)
		{	transform.localRotation = defaultRotation;}
	}
	
	public void Play()
	{
		ResetTween();

		// The reset still runs on an inactive object, but no tween is started.
		if (gameObject.activeSelf == false)
		{	return;	}

		// "oncomplete" is passed as a method name, so iTween calls OnAnimationCompleted on this
		// object by message even though the method is private.
		_resultHash = iTween.Hash("name", name, 
		                          "amount", amount, 
		                          "time", time, 
		                          "looptype", looptype,
		                          "oncomplete", "OnAnimationCompleted"
		                          );

		PlayImpl();	
	}

	private void OnAnimationCompleted()
	{
		// Looping tweens never raise AnimationCompleted. For them, the defaults are restored only
		// by the next Play or ResetTween.
		if (looptype == iTween.LoopType.none)
		{
			ResetTween();

			if (AnimationCompleted != null)
			{
				AnimationCompleted();
			}
		}
	}

	/// <summary>
	/// Starts a 10 s linear ValueTo named "Dummy" that loops with an empty update. The object
	/// therefore carries a second tween that StopByName with the configured name does not target.
	/// </summary>
	private void AssignDummyTween()
	{
		// name で待っててもStopByName()で
		// コリコリ止まってしまってどうしようもないので　苦肉の策

		iTween.ValueTo(gameObject, 
		   iTween.Hash(
			"name", "Dummy",
			"time", 10f,
			"from", 0f,
			"to", 1f,        
			"looptype", iTween.LoopType.loop, 
			"easetype", iTween.EaseType.linear, 
			"onupdate", new System.Action(() =>
			{

			})
		));
	}
}
