using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class Logic_Character_CameraController : Logic_Character_Base, ITurnEndHandler, ITurnStartHandler
{
	/// <summary>
	/// The sets drop duplicates, so adding the same point, transform or object twice has no extra
	/// effect.
	/// </summary>
	private HashSet<Vector3> _points = new HashSet<Vector3>(); // 새로운 벡터세트 생성
	private HashSet<Transform> _transforms = new HashSet<Transform>(); // 새로운 Transform세트 생성
	private HashSet<StageObjectBase> _stageObjects = new HashSet<StageObjectBase>(); // 새로운 스테이지 오브젝트 베이스의 세트 생성

	private bool doUpdateDolly;

	/// <summary>
	/// Targets are cleared at both turn start and turn end, so none carry over into the next turn.
	/// </summary>
	void ITurnStartHandler.OnTurnStart()
	{
		ClearTargets(); // 턴이 시작됐을 때 ClearTarget실행
	}

	void ITurnEndHandler.OnTurnEnd()
	{
		ClearTargets(); // 턴이 끝났을 때 ClearTarget 실행
	}

	public NewBattleCamera BattleCam { get { return Singleton<BattleManager>.I.BattleCamera; } } // 배틀 카메라 반환

	public override void Init(CharacterParameter chara)
	{
	}

	public void StartDolly()
	{ // 돌리 시작
		doUpdateDolly = true;
	}

	public void StopDolly()
	{ // 돌리 끔
		doUpdateDolly = false;
		ClearTargets();
	}

	public void AddTarget(StageObjectBase target)
	{ // 재정의를 통한 타겟 추가
		_stageObjects.Add(target);
	}
	public void AddTarget(Transform target)
	{// 재정의 2/3 transform
		_transforms.Add(target);
	}
	public void AddTargetPoint(Vector3 point)
	{// 재정의 3/3 point
		_points.Add(point);
	}

	public void AddTarget(GameObject go)
	{ // GameObject를 통한 타겟 추가
		// Objects with a StageObjectBase are tracked by their cached point. All others are tracked
		// by their transform position.
		StageObjectBase stageObject = go.GetComponent<StageObjectBase>();
		if (stageObject) { // 지정된 게임오브젝트에 스테이지 오브젝트이 있다면
			_stageObjects.Add(stageObject); // 위의 스테이지 오브젝트 세트에 stageObject를 추가
		}
		else { 
			_transforms.Add(go.transform); // 각각의 Gameobject를 하나의 하나의 transform으로 추가
		}
	}

	public void SetTargets<TStageObject>(IEnumerable<TStageObject> targets) where TStageObject : StageObjectBase
	{
		_stageObjects.Clear(); // 스테이지오브젝트 세트 clear
		_stageObjects.UnionWith(targets.Cast<StageObjectBase>()); // 합집합을 통해서 targets를 Casting
		// After SetTargets the owner is always among the targets, so the camera keeps its own
		// character in view.
		if (!_stageObjects.Contains(Owner)) {
			_stageObjects.Add(Owner); // _stageObject에 Owner가 없다면 넣어줌
		}
	}

	public void ClearTargets()
	{ // 위의 세 세트들에 대해 각각 clear
		_points.Clear();
		_transforms.Clear();
		_stageObjects.Clear();
	}

	private void LateUpdate()
	{ // 매 프레임 Update 이후
		if (doUpdateDolly)
		{ // 해당 프레임에서 돌리가 동작중이라면 
			// Loose points alone do not trigger an update. At least one transform or stage object
			// is needed.
			if (_transforms.Any() || _stageObjects.Any()) { // transform이나 stageObjects가 존재 하는지 확인
				UpdateDolly(); // 카메라 업데이트
			}
		}
	}

	private void UpdateDolly()
	{
		float distance;
		if (Owner) { // 소유자가 존재한다면
			distance = Owner.CameraDistance; // Owner의 카메라 거리를 distance에 대입
		}
		else { // 그렇지 않다면
			// Fallback distance used when there is no owner.
			distance = 5.0f; // distance는 5
		}
		BattleCam.UpdateDolly(GetTargetPoints().ToArray(), distance); // BattleCam변수를 통해 Battle cam의 UpdateDolly 함수 작동, UpdateDolly를 통해 주어진 points에 대한 거리를 토대로 업데이트
	}

	/// <summary>
	/// Positions are read anew on each call, so moving transforms are followed frame by frame.
	/// </summary>
	IEnumerable<Vector3> GetTargetPoints()
	{
		foreach (var p in _points) { // 타겟 point들을 돌며 각각의 point에 대해
			yield return p; // 하나하나를 yield를 통해 반환
		}

		foreach (var t in _transforms) { // transforms들을 돌며 각각의 transform에 대해
			yield return t.position; // transform이 어느 위치에 있는지 position을 통해 구한 뒤 yield를 통해 반환
		}

		foreach (var so in _stageObjects) { // StageObjects들을 돌며 각각의 StageObject에 대해
			yield return so.CachedPoint.worldPosition; // 해당 StageObject가 어느위치에 있는지 CachedPoint의 worldPosition을 통해 구한 뒤 yield를 통해 반환
		}
	}
}
