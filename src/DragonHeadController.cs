/*
 * Stores a look-at flag and a target rotation for the dragon's head and caches the Dragon in
 * Awake. Its per-frame methods are empty, so nothing in this class uses those values.
 */
using UnityEngine;

public class DragonHeadController : MonoBehaviour
{
	private bool _lookTarget = false;
	private Dragon _owner = null;
	private Quaternion _to = Quaternion.identity;

	public bool LookTarget
	{
		get
		{
			return _lookTarget;
		}
		set
		{
			_lookTarget = value;
		}
	}
	
	public Quaternion To
	{
		get
		{
			return _to;
		}
		set
		{
			_to = value;
		}
	}
	
	// Use this for initialization
	private void Awake()
	{
		_owner = GetComponent<Dragon>();
	}

	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}
	
	private void LateUpdate()
	{
	}
}
