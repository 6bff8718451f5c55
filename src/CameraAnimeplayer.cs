/*
 * Drives a camera from a sequence of animated cuts. Play backs up the camera's transform and clip
 * settings, then instantiates the current cut's animation object. Each Update copies that object's
 * transform onto the camera, sends any due events to eventTarget, and moves to the next cut when
 * the clip stops. Playback ends when no cut remains, and OnDestroy removes the live object and
 * restores the backed-up camera state.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// !!! 終了時状態クリアされるので、呼出し側で再度Inspectorから再設定する必要はありません
/// </summary>
class CameraAnimePlayer : MonoBehaviour {
	public bool AutoDestroy = false;
	
	[SerializeField]
	private Camera m_targetCamera;		///< 制御対象のカメラ
	
	[SerializeField]
	private CameraAnimeSceneData m_sceneData;	///< 再生するデータクラス
	
	private GameObject m_currentData = null;	///< 再生中データ、これがnullのとき終了
	private GameObject m_eventTarget = null;	///< 現在イベントを送る先
	
	private int m_currentPlayStepID = 0;        ///< 再生中シーンID(force_cut_index 0スタート)
	
	private Transform m_animeParent;			///<	この親のマトリクスを加味して再生します
	
	private float m_backupNear;					///< バックアップ
	private float m_backupFar;					///< バックアップ
	private float m_backupFov;					///< バックアップ
	
	private float m_playTimeOld = 0f;			///< 前回calback時点のアニメ時間
	
	private bool m_isBackedUp = false;			///< バックアップ済みかどうか
	
	private List<CameraAnimeCut.Event> m_currentCutEventList = null;		///< 再生中のイベントリスト
	
	// public
	public CameraAnimeSceneData sceneData { get { return m_sceneData; } set { m_sceneData = value; } }					/// csvから変換したScriptableObject
	public GameObject eventTarget { get { return m_eventTarget; } set { m_eventTarget = value; } }						/// イベント送り先
	
	private bool m_isReturnBackCameraTransform = true;	// カメラのトランスフォームを戻すかどうか
	public bool isReturnBackCameraTransform { set { m_isReturnBackCameraTransform = value; } }
	
	public Transform animeParent{ set{this.m_animeParent = value;} }
	
	// 初期トランスフォーム
	private Vector3 m_backupPosition = Vector3.zero;
	private Quaternion m_backupRotation = Quaternion.identity;
	private Vector3 m_backupScale = Vector3.one;
	
	public CameraAnimeCut GetCurrentCut()
	{
		if( m_sceneData != null )
		{
			return m_sceneData.GetDataList( m_currentPlayStepID );
		}
		
		return null;
	}
	
	private GameObject CreateCurrentAnimeObj()
	{
		CameraAnimeCut data = this.GetCurrentCut();
		if( data != null )
		{
			// Random.Range with ints excludes its upper bound, so any of the cut's prefabs can be
			// picked; the event list kept below is the cut's own list, not a copy.
			GameObject ret = (GameObject)Instantiate( data.m_dataList[ UnityEngine.Random.Range( 0, data.m_dataList.Count ) ] );
			
			//	親
			if(null != this.m_animeParent){
				ret.transform.parent = this.m_animeParent;
			}
			
			// イベントを再生中リストにコピー
			m_currentCutEventList = data.m_eventList;
			return ret;
		}
		
		return null;
	}
	
	// 次のフレームから再生
	private GameObject CreateNextAnimeObj()
	{
		++m_currentPlayStepID;
		return this.CreateCurrentAnimeObj();
	}
	
	void Awake()
	{
		// Replaces any camera assigned in the Inspector with the first Camera found in this
		// object's children.
		this.m_targetCamera = GetComponentInChildren<Camera>();
	}
	void Start () {
		
	}
	
	/// <summary>
	/// 再生実行
	/// </summary>
	public void Play(int start_cut_index = 0) 
	{
		// バックアップ
		m_backupPosition = m_targetCamera.transform.position;
		// Play must run before the camera is driven, because the restore in OnDestroy depends on
		// this backup.
		m_backupRotation = m_targetCamera.transform.rotation;
		m_backupScale = m_targetCamera.transform.localScale;

		this.m_backupNear = this.m_targetCamera.nearClipPlane;
		this.m_backupFar = this.m_targetCamera.farClipPlane;
		this.m_backupFov = this.m_targetCamera.fieldOfView;
		this.m_isBackedUp = true;
		// 実再生用パラメタ
		this.m_currentPlayStepID = start_cut_index;
		this.m_currentData = this.CreateCurrentAnimeObj();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// 再生中アニメーション
		if (m_currentData != null) 
		{
			///　カメラにフィードバック
			m_targetCamera.transform.position = m_currentData.transform.position;
			// The animated object carries the camera data: its rotation is turned 180° about Y,
			// and localScale x, y and z hold the near clip plane, the far clip plane and the field
			// of view.
			m_targetCamera.transform.rotation = m_currentData.transform.rotation * Quaternion.Euler(0f, 180f, 0f);
			m_targetCamera.camera.nearClipPlane = m_currentData.transform.localScale.x;
			m_targetCamera.camera.farClipPlane = m_currentData.transform.localScale.y;
			m_targetCamera.camera.fieldOfView = m_currentData.transform.localScale.z;
			
			//	今の時間
			Animation animation = m_currentData.GetComponent<Animation>();
			float currentTime = animation[animation.clip.name].time;
			
			// イベントを指定時間だけ送る
			if( m_currentCutEventList != null && m_eventTarget != null && m_currentCutEventList.Count > 0 )
			{
				// 逆再生未対応
				if( currentTime >= m_playTimeOld )
				{
					// Fires events in the half-open window [previous time, current time). With
					// times 1.0 then 1.5, an event at 1.0 fires and one at 1.5 waits for the next
					// frame.
					foreach( CameraAnimeCut.Event e in m_currentCutEventList )
					{
						// イベント時間外
						if( !(m_playTimeOld <= e.time && e.time < currentTime) )
						{
							continue;
						}
						
						// 命令テーブルから実命令群を実行していく
						List<string> orderList = m_sceneData.m_orderingActionTable[ e.action ];
						// The table maps one action name to several message names, and each one is
						// sent to eventTarget with the event's arg.
						if( orderList != null )
						{
							foreach( string order in orderList )
							{
								// 指定ゲームオブジェクトに実命令を実行
								m_eventTarget.SendMessage( order , e.arg, SendMessageOptions.DontRequireReceiver );
							}
						}
					}
				}
			}
			
			// 更新
			m_playTimeOld = currentTime;
			
			// 終端チェック
			if( !animation.IsPlaying(animation.clip.name) )
			{
				// When the clip stops, the object is destroyed and the next cut starts. Past the
				// last cut m_currentData becomes null, and IsPlaying turns false.
				Destroy( m_currentData );
				PlayNextAnime();
			}
		}
		else if (AutoDestroy)
		{
			// Removes only this component, not its GameObject.
			GameObject.Destroy(this);
		}
	}
	
	private void PlayNextAnime()
	{
		// Reset so that events at time zero in the new cut still fall inside the first window.
		m_playTimeOld = 0f;
		m_currentData = this.CreateNextAnimeObj();
	}
	
	/// <summary>
	/// 再生中オブジェクト取得
	/// 
	/// 再生コンポーネントのインスタンスをデバッグ表示したいときに使用する
	/// </summary>
	public GameObject GetCurrentAnimeObj()
	{
		return m_currentData;
	}
	
	/// <summary>
	/// 再生中かどうか
	/// </summary>
	public bool IsPlaying
	{
		get
		{
			return (m_currentData != null);
		}
	}
	
	void OnGUI()
	{
		
	}
	
	void LateUpdate() 
	{
		
	}

	void OnDestroy()
	{
		if (m_currentData != null)
		{
			Destroy(m_currentData);
			m_currentData = null;
		}
		
		// Restores the camera only if Play ran, since the backup fields are unset otherwise.
		if( m_isReturnBackCameraTransform && m_isBackedUp )
		{
			m_targetCamera.transform.position = m_backupPosition;
			m_targetCamera.transform.rotation = m_backupRotation;
			m_targetCamera.transform.localScale = m_backupScale;
			m_targetCamera.nearClipPlane = m_backupNear;
			m_targetCamera.farClipPlane = m_backupFar;
			m_targetCamera.fieldOfView = m_backupFov;
		}

	}
}
