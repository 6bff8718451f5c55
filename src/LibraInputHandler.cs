/*
 * Opens the Libra menu for an enemy that is touched and held. In each physics step it checks the
 * first touch. It gives up if a drag is in progress, if a GUI collider is under the finger, or if
 * the touch ends. Otherwise it raycasts from the battle camera into one physics layer. The first
 * frame on an enemy records that character; later frames on the same character add to a timer.
 * When the timer reaches the threshold, the menu is shown and the timer restarts.
 */
using UnityEngine;

public class LibraInputHandler : Singleton<LibraInputHandler> {

	public bool IsLockLibra{
		get; private set;
	}

	private Menu_Libra _libra;
	private Menu_Libra libra{
		get{
			if( _libra == null){
				_libra = GUIManager.GetMenu<Menu_Libra>(false);
			}
			return _libra;
		}
	}

	private Camera _myCamera;
	private Camera myCamera{
		get{
			if( _myCamera == null ){
				_myCamera = BattleManager.I.BattleCamera.camera;
			}
			return _myCamera;
		}
	}

	private CharacterBase touchBeginChara;
	private float time;

	/// <summary>
	/// Hold time in seconds; because the timer advances inside FixedUpdate, a fixed step of 0.02 s
	/// reaches it after 32 steps.
	/// </summary>
	private float threadsholdTime = 0.64f;

	protected override void Initialize ()
	{
	}

	void FixedUpdate(){
		// Outside the user's turn the timer is reset, but only while the menu is open. When it is
		// closed, checking goes on.
		if( !BattleManager.I.IsUserTurn && libra.GetState() != EX2D_GUIController.State.Closed) {
			ResetTimer();
			return;
		}
		
		if( !IsLockLibra && !InputManager.I.InputLock.IsLocked
		   )
		{
			CheckRaycastTouch();
		}
	}

	void CheckRaycastTouch()
	{
		if( InputManager.I.IsHorizontalDrag || InputManager.I.IsVerticalDrag ){
			return;
		}
		if( BattleManager.I.IsPlayerProceeding ){
			return;
		}
		if( libra.GetState() != EX2D_GUIController.State.Closed ){
			return;
		}
		
		if( Input.touchCount == 0 ){
			return;
		}
		
		// Releasing or cancelling the touch discards the hold, so the time must build up in one
		// unbroken press.
		if(Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled){
			ResetTimer();
			return;
		}

		// ヒットを検査
		if( IsHitGUI(Input.touches[0].position)){
			ResetTimer();
			return;
		}

		// Limits the battle raycast to layer 22 only.
		int layerMask = 1 << 22;
		
		var touch = Input.touches[0];

		var ray = myCamera.ScreenPointToRay(touch.position);
		
		RaycastHit hit;
		if(
			Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, layerMask)
			)
		{
			
			// Reads CharacterBase from the root of the hit object, so a collider anywhere in a
			// character's hierarchy counts.
			var chara = hit.collider.transform.root.GetComponent<CharacterBase>();
			
			// Only an enemy can start a hold. Any other character, or hitting something that
			// differs from the recorded one, resets the timer.
			if( touchBeginChara == null && chara != null && chara.PlayerType == PLAYER_TYPE.ENEMY){
				ResetTimer();
				touchBeginChara = chara;
			}else if(touchBeginChara == chara &&  chara != null ){
				CountUp();

				if( time >= threadsholdTime ){
					libra.Show( touchBeginChara );
					ResetTimer();
				}
			}else{
				ResetTimer();
			}
			
		}else{
			ResetTimer();
		}
	}

	private bool IsHitGUI( Vector2 inputPos ){
		var raycastFromCamera = Singleton<GUIManager>.I.GUICamera;
		var ray = raycastFromCamera.ScreenPointToRay(inputPos);
		RaycastHit guiHit;
		
		// Casts across all layers, so a hit on any collider reports true.
		if( Physics.Raycast (ray.origin, ray.direction, out guiHit, Mathf.Infinity) ){
			if( guiHit.collider != null){
				return true;
			}
		}
		return false;
	}

	void ResetTimer (){
		this.touchBeginChara = null;
		this.time = 0;
	}
	void CountUp(){
		// Inside FixedUpdate, Unity's Time.deltaTime returns the fixed timestep.
		this.time += Time.deltaTime;
	}

}
