/*
 * Base for components that react to orientation changes. Root handlers, those with no
 * parentHandler, subscribe to the OrientationManager singleton while enabled, and child handlers
 * subscribe to their parent's event in Awake. Each change therefore flows down the chain: every
 * handler stores the orientation, runs its own OnChangedOrientation, then passes it on unless
 * shouldInvokeChildrenEvent is false.
 */
using UnityEngine;

public abstract class OrientationHandler : MonoBehaviour {

	[SerializeField]
	protected OrientationHandler parentHandler = null;

	private 	bool m_Registered = false;
	protected	Transform	m_CacheTrans	= null;

	private event OrientationManager.OrientationChangeHandler	m_OnChangedOrientationEvent;
	public event OrientationManager.OrientationChangeHandler OnChangedOrientationEvent {
		add {
			m_OnChangedOrientationEvent += value;
			// A late subscriber is called at once with the stored orientation. That value is still
			// UNKNOWN if this handler has neither run Awake nor received a change.
			if (shouldInvokeChildrenEvent) {
				value(m_CurrentOrientation);
			}
		}
		remove { m_OnChangedOrientationEvent -= value; }
	}

	protected OrientationManager.Orientation m_CurrentOrientation = OrientationManager.Orientation.UNKNOWN;

	void Awake() {
		Initialize();
		if( parentHandler ) {
			parentHandler.OnChangedOrientationEvent += _OnChangedOrientation;
		}
		if(Singleton<OrientationManager>.I != null){
			m_CurrentOrientation = Singleton<OrientationManager>.I.CurrentMode;
		}
		m_CacheTrans	= transform;
	}

	protected virtual void Initialize() {

	}

	void OnEnable() {
		// Only root handlers register, and only once. OnEnable still applies the current mode
		// every time the manager exists.
		if(Singleton<OrientationManager>.I == null){
			return;
		}
		if( !m_Registered && parentHandler == null ) {
			Singleton<OrientationManager>.I.OnChangedOrientation += _OnChangedOrientation;
			m_Registered = true;
		}
		// Calls the override directly, so m_CurrentOrientation is not updated and children are not
		// notified here.
		OnChangedOrientation( Singleton<OrientationManager>.I.CurrentMode );
	}
	
	void OnDisable() {
		if( m_Registered && parentHandler == null ) {
			if(Singleton<OrientationManager>.I != null){
				Singleton<OrientationManager>.I.OnChangedOrientation -= _OnChangedOrientation;
			}
			m_Registered = false;
		}
	}

	void OnDestroy() {
		if( parentHandler ) {
			parentHandler.OnChangedOrientationEvent -= _OnChangedOrientation;
		}
	}

	public void Reposition() {
		// Reapplies the stored orientation and passes it on to children, without asking the
		// manager.
		_OnChangedOrientation(m_CurrentOrientation);
	}

	void _OnChangedOrientation( OrientationManager.Orientation o ) {
		m_CurrentOrientation = o;

        OnChangedOrientation( o );

		if( shouldInvokeChildrenEvent && m_OnChangedOrientationEvent != null ) {
			m_OnChangedOrientationEvent( o );
		}
	}

	protected abstract void OnChangedOrientation( OrientationManager.Orientation o );

	protected virtual bool shouldInvokeChildrenEvent {
		get {
			return true;
		}
	}
}
