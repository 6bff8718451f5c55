using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The quest world map: a globe with one dungeon button per opened dungeon, the hidden routes
/// between them and the player's route locators. Pressing a dungeon turns the globe to it,
/// fetches its quests through Menu_Quest and opens its town with the quest balloons.
/// </summary>
public class QuestMapController : EX2D_GUIController
{
	private const string BalloonLocatorName = "Balloon";

	[SerializeField]
	private Transform m_SphereMap;
	[SerializeField]
	private Transform m_MapPlayerLocatorAreaDef;
	[SerializeField]
	private QuestMapFlickRotate m_FlickRotate;
	[SerializeField]
	private QuestHidenRoot m_HidenRoot;
	[SerializeField]
	private GameObject m_ButtonDungeonPrefab;
	[SerializeField]
	private GameObject m_BrandnewPrefab;
	[SerializeField]
	private Transform m_TownRoot;
	[SerializeField]
	private Transform m_BalloonLocatorRoot;
	[SerializeField]
	private float m_ZoomDistance = 200f;

	private UIWorldPartsParam m_WorldParam;
	private DungeonidsModel m_AreaModel;
	private int m_AreaId;
	private UIQuestTown m_CurrentTownParam;
	private Vector3 m_CameraDefaultPos;
	private bool m_CameraSaved;

	private List<EX2D_Button> m_ButtonDungeonList = new List<EX2D_Button>();
	private List<GameObject> m_DungeonObjects = new List<GameObject>();
	private List<GameObject> m_TownBrandnewList = new List<GameObject>();
	private List<int> m_OpenRootIdxList = new List<int>();
	private List<Transform> m_RootLocators = new List<Transform>();
	private List<QuestBalloonModel> m_CurrentBalloonList = new List<QuestBalloonModel>();

	public Transform SphereMap { get { return m_SphereMap; } }
	public Transform MapPlayerLocatorAreaDef { get { return m_MapPlayerLocatorAreaDef; } }
	public QuestMapFlickRotate FlickRotate { get { return m_FlickRotate; } }
	public List<EX2D_Button> ButtonDungeonList { get { return m_ButtonDungeonList; } }
	public List<GameObject> TownBrandnewList { get { return m_TownBrandnewList; } }
	public List<int> OpenRootIdxList { get { return m_OpenRootIdxList; } }
	public List<QuestBalloonModel> CurrentBalloonList { get { return m_CurrentBalloonList; } }
	public UIQuestTown CurrentTownParam { get { return m_CurrentTownParam; } }

	private Menu_Quest menuQuest { get { return GUIManager.GetMenu<Menu_Quest>(); } }

	public void Reset()
	{
		m_CurrentTownParam = null;
		m_CurrentBalloonList = new List<QuestBalloonModel>();
		m_OpenRootIdxList.Clear();
		m_SphereMap.localRotation = Quaternion.identity;
		m_FlickRotate.Stop();
		m_TownRoot.gameObject.SetActive(false);
	}

	/// <summary>
	/// Builds every hidden route of the world, all still closed.
	/// </summary>
	public void SetRootParam(UIQuestHidenRootParam param)
	{
		m_HidenRoot.DestroyRootAll();
		m_HidenRoot.CurrentRootParam = param;
		m_HidenRoot.SetRootObjects(null);
	}

	/// <summary>
	/// One button for each dungeon the area has opened, at its town's place on the globe. The
	/// routes that these towns unlock are listed in OpenRootIdxList for the screen to open.
	/// </summary>
	public void OpenArea(int areaId, DungeonidsModel areaModel, UIWorldPartsParam param, Dictionary<string, Texture2D> textures)
	{
		m_AreaId = areaId;
		m_AreaModel = areaModel;
		m_WorldParam = param;
		ReleaseDungeonList();
		if (param == null)
			return;
		foreach (UIQuestTown town in param.TownList) {
			if (!areaModel.dungeonids.Contains(town.m_Id))
				continue;
			GameObject obj = Instantiate(m_ButtonDungeonPrefab) as GameObject;
			obj.SetActive(true);
			obj.name = "Dungeon" + town.m_Id;
			obj.transform.parent = m_SphereMap;
			obj.transform.localPosition = town.m_LocalPos;
			QuestButtonDungeon dungeon = obj.GetComponent<QuestButtonDungeon>();
			Texture2D texture;
			if (textures != null && textures.TryGetValue(town.m_TextureName, out texture))
				dungeon.SetData(texture, town.m_SpriteSize);
			else
				dungeon.SetData(town.m_TextureName, town.m_SpriteSize);
			EX2D_Button button = dungeon.m_Button;
			button.id = town.m_Id;
			button.SetOnPressedDelegate(btn => OnPressDungeon(btn, 0.5f, 0.5f, 0.5f, true, null));
			m_ButtonDungeonList.Add(button);
			m_DungeonObjects.Add(obj);
			foreach (int idx in town.m_UnlockHidenRootList)
				if (!m_OpenRootIdxList.Contains(idx))
					m_OpenRootIdxList.Add(idx);
		}
		m_RootLocators.Clear();
		foreach (Vector3 pos in param.PlayerRootLocatorList) {
			var locator = new GameObject("RootLocator" + m_RootLocators.Count).transform;
			locator.parent = m_MapPlayerLocatorAreaDef.parent;
			locator.localPosition = pos;
			m_RootLocators.Add(locator);
		}
	}

	/// <summary>
	/// The town of the index-th dungeon becomes current; -1 leaves none.
	/// </summary>
	public void SetCurrentParam(int index)
	{
		m_CurrentTownParam = (m_WorldParam != null && 0 <= index && index < m_WorldParam.TownList.Count) ? m_WorldParam.TownList[index] : null;
	}

	public void SetRotateToCurrent(float time, Action onComplete)
	{
		SetEarthRotate(m_CurrentTownParam != null ? m_CurrentTownParam.DefaultEarthRotate : Vector3.zero, time, onComplete);
	}

	public void SetEarthRotate(Vector3 rotate, float time, Action onComplete)
	{
		m_FlickRotate.Stop();
		if (time <= 0f) {
			m_SphereMap.localEulerAngles = rotate;
			if (onComplete != null)
				onComplete();
			return;
		}
		iTween.RotateTo(m_SphereMap.gameObject, iTween.Hash(
			"rotation", rotate,
			"islocal", true,
			"time", time,
			"easetype", iTween.EaseType.easeInOutQuad,
			"oncomplete", (Action)(() => { if (onComplete != null) onComplete(); })));
	}

	/// <summary>
	/// Marks the index-th dungeon as newly opened with a badge on its button.
	/// </summary>
	public void SetEnableBrandnew(int index, bool withAnimation = false)
	{
		if (index < 0 || m_ButtonDungeonList.Count <= index)
			return;
		GameObject badge = Instantiate(m_BrandnewPrefab) as GameObject;
		badge.SetActive(true);
		badge.transform.parent = m_ButtonDungeonList[index].transform;
		badge.transform.localPosition = Vector3.zero;
		if (withAnimation) {
			badge.transform.localScale = new Vector3(0, 0, 1);
			iTween.ScaleTo(badge, iTween.Hash("x", 1.0f, "y", 1.0f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		}
		m_TownBrandnewList.Add(badge);
	}

	/// <summary>
	/// The route locators from the one nearest to 'from' to the one nearest to 'to', in walking
	/// order; null while the world has none.
	/// </summary>
	public List<Transform> GetRoot(Vector3 from, Vector3 to)
	{
		if (m_RootLocators.Count == 0)
			return null;
		int start = Nearest(from);
		int end = Nearest(to);
		var root = new List<Transform>();
		int step = start <= end ? 1 : -1;
		for (int i = start; i != end + step; i += step)
			root.Add(m_RootLocators[i]);
		return root;
	}

	private int Nearest(Vector3 position)
	{
		int best = 0;
		for (int i = 1; i < m_RootLocators.Count; i++)
			if ((m_RootLocators[i].position - position).sqrMagnitude < (m_RootLocators[best].position - position).sqrMagnitude)
				best = i;
		return best;
	}

	public void OpenRoot(int index, float time, Action onComplete)
	{
		m_HidenRoot.OpenRoot(index, time, onComplete);
	}

	/// <summary>
	/// Turns to the dungeon, asks Menu_Quest for its quests and opens its town with a balloon for
	/// each quest group.
	/// </summary>
	public void OnPressDungeon(EX2D_Button button, float rotateTime, float zoomTime, float townTime, bool withAnimation, Action onComplete)
	{
		Menu_Quest quest = menuQuest;
		UIQuestTown town = m_WorldParam.TownList.Find(t => t.m_Id == button.id);
		ControllerEnabled = false;
		m_FlickRotate.Enable = false;
		quest.m_PrevButtonDungeon = button;
		quest.SelectedDungeonInfo = new Menu_Quest.CurrentDungeonInfo(button.id, string.Empty, -1, string.Empty, -1);
		quest.TargetPage = Menu_Quest.Page.BALLOON_SELECT;
		m_CurrentTownParam = town;
		SetEarthRotate(town.DefaultEarthRotate, withAnimation ? rotateTime : 0f, () =>
		{
			quest.GetDungeonData(button.id, model =>
			{
				NormalDungeonModel dungeon = model.dungeons.Find(d => d.id == button.id) ?? model.dungeons[0];
				quest.SelectedDungeonInfo.dungeon_name = dungeon.name;
				m_CurrentBalloonList = dungeon.balloons;
				quest.LoadTownTextureAsset(m_AreaId, button.id, loaded =>
				{
					SetZoomArea(true, town, withAnimation ? zoomTime : 0f, () =>
					{
						OpenTown(town, quest);
						quest.CurrentPage = Menu_Quest.Page.BALLOON_SELECT;
						ControllerEnabled = true;
						if (onComplete != null)
							onComplete();
					});
				});
			});
		});
	}

	private void OpenTown(UIQuestTown town, Menu_Quest quest)
	{
		m_TownRoot.gameObject.SetActive(true);
		QuestTown questTown = m_TownRoot.GetComponentInChildren<QuestTown>(true);
		if (questTown != null)
			questTown.SetTexture(quest.TownTextureDict, m_AreaId.ToString("D2") + town.m_Id.ToString("D2"), town.m_PartsParam);
		var locators = new List<Transform>();
		foreach (UITownPartsParam.BalloonPos pos in town.m_PartsParam.BalloonPosList) {
			var locator = new GameObject(BalloonLocatorName + locators.Count).transform;
			locator.parent = m_BalloonLocatorRoot;
			locator.localPosition = pos.m_localpos;
			locators.Add(locator);
		}
		quest.Balloon.OpenBalloons(locators, m_CurrentBalloonList, BalloonLocatorName);
	}

	public void CloseTown(UIQuestTown town, Action onComplete)
	{
		menuQuest.Balloon.DestryBalloons();
		foreach (Transform locator in m_BalloonLocatorRoot)
			Destroy(locator.gameObject);
		DestroyTown();
		if (onComplete != null)
			onComplete();
	}

	public void DestroyTown()
	{
		m_TownRoot.gameObject.SetActive(false);
		m_CurrentBalloonList = new List<QuestBalloonModel>();
	}

	/// <summary>
	/// Moves the camera in to the town (or back out to the globe) over time.
	/// </summary>
	public void SetZoomArea(bool zoomIn, UIQuestTown town, float time, Action onComplete)
	{
		if (!m_CameraSaved) {
			m_CameraDefaultPos = GUICamera.transform.localPosition;
			m_CameraSaved = true;
		}
		Vector3 target = zoomIn ? m_CameraDefaultPos + Vector3.forward * m_ZoomDistance : m_CameraDefaultPos;
		if (time <= 0f) {
			GUICamera.transform.localPosition = target;
			if (onComplete != null)
				onComplete();
			return;
		}
		iTween.MoveTo(GUICamera.gameObject, iTween.Hash(
			"position", target,
			"islocal", true,
			"time", time,
			"oncomplete", (Action)(() => { if (onComplete != null) onComplete(); })));
	}

	/// <summary>
	/// Shifts the open town, e.g. aside while the quest list covers it.
	/// </summary>
	public void SetTownLocalPosCurrent(Vector3 offset)
	{
		m_TownRoot.localPosition = offset;
	}

	public void ReleaseDungeonList()
	{
		m_DungeonObjects.ForEach(o => Destroy(o));
		m_DungeonObjects.Clear();
		m_ButtonDungeonList.Clear();
		m_TownBrandnewList.ForEach(b => Destroy(b));
		m_TownBrandnewList.Clear();
		m_RootLocators.ForEach(l => Destroy(l.gameObject));
		m_RootLocators.Clear();
	}

	/// <summary>
	/// Puts the camera back where the map found it.
	/// </summary>
	public void ClearCameraSeting()
	{
		if (m_CameraSaved)
			GUICamera.transform.localPosition = m_CameraDefaultPos;
		m_CameraSaved = false;
	}

	/// <summary>
	/// Called each frame by Menu_Quest: a drag over the map turns the globe.
	/// </summary>
	public void UpdateSub()
	{
		if (!ControllerEnabled || !enabled)
			return;
		if (InputPhase == TouchPhase.Moved)
			m_FlickRotate.Drag(Input.mousePosition - mPrevInputPosition);
	}
}
