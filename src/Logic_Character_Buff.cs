using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The buff lists are saved and restored through the "buffs" field, and OnRestored runs Apply again
/// after a restore.
/// </summary>
[RestorableClass]
public class Logic_Character_Buff : Logic_Character_Base, ITurnChangeHandler, IRestorationHandler
{
	[RestoreField("buffs")] protected Dictionary<BUFF_TYPE, List<Buff>> _buffs; // タイプ別にすべてのバフを持つリスト

	public Player Owner { get { return base.Owner as Player; } } // Ownerを Playerにキャストして返す

	/// <summary>
	/// Sums only running buffs of this type. Returns 0 when _buffs is null or has no entry for the
	/// type. Example: running buffs of 0.2 and 0.3 and an expired 0.5 give 0.5.
	/// </summary>
	public float GetBuffValue(BUFF_TYPE buffType) { // タイプに該当する数値を返す。
		return _buffs == null || !_buffs.ContainsKey(buffType) ?
			0f : SumBuffValues(_buffs[buffType]);
	}
	public float GetBuffValueMax(BUFF_TYPE buffType, int bid)
	{ // 最大値
		if (_buffs != null && _buffs.ContainsKey(buffType) && _buffs[buffType].Count > 0)
		{
			int i = 0;
			float tempmax = float.MinValue;
			for (i = 0; i < _buffs[buffType].Count; i++)
			{
				var cbuff = _buffs[buffType][i];
				if (cbuff.ID == bid && cbuff.IsRunning)
				{
					tempmax = (tempmax < cbuff.BuffValue) ? cbuff.BuffValue : tempmax;
				}
			}
			return tempmax == float.MinValue ? 0f : tempmax;
		}
		return 0f;
	}
	public float GetBuffValueMin(BUFF_TYPE buffType, int bid)
	{
		if (_buffs != null && _buffs.ContainsKey(buffType) && _buffs[buffType].Count > 0)
		{
			int i = 0; 
			float tempmin = float.MaxValue;
			for (i = 0; i < _buffs[buffType].Count; i++)
			{
				var cbuff = _buffs[buffType][i];
				if (cbuff.ID == bid && cbuff.IsRunning)
				{
					tempmin = (tempmin > cbuff.BuffValue) ? cbuff.BuffValue : tempmin;
				}
			}
			return tempmin == float.MaxValue ? 0f : tempmin;
		}
		return 0f;
	}
	public int GetBuffTurns(BUFF_TYPE buffType) {
		return _buffs == null || !_buffs.ContainsKey(buffType) ?
			0 : SumBuffTurns(_buffs[buffType]);
	}

	public int GetBuffTurnMax(BUFF_TYPE buffType, int bid)
	{
		if (_buffs != null && _buffs.ContainsKey(buffType) && _buffs[buffType].Count > 0)
		{
			int i = 0;
			int tempmax = int.MinValue;
			for (i = 0; i < _buffs[buffType].Count; i++)
			{
				var cbuff = _buffs[buffType][i];
				if (cbuff.ID == bid && cbuff.IsRunning)
				{
					tempmax = (tempmax >= cbuff.Turns) ? tempmax : cbuff.Turns;
				}
			}
			return tempmax == int.MinValue ? 0 : tempmax;
		}
		return 0;
	}
	public int GetBuffTurnMin(BUFF_TYPE buffType, int bid)
	{
		if (_buffs != null && _buffs.ContainsKey(buffType) && _buffs[buffType].Count > 0)
		{
			int i = 0;
			int tempmin = int.MaxValue;
			for (i = 0; i < _buffs[buffType].Count; i++) 
			{
				var cbuff = _buffs[buffType][i];
				if (cbuff.ID == bid && cbuff.IsRunning)
				{
					tempmin = (tempmin <= cbuff.Turns) ? tempmin : cbuff.Turns;
				}
			}
			return tempmin == int.MaxValue ? 0 : tempmin;
		}
		return 0;
	}
	/// <summary>
	/// Init must have run first, because _buffs is used here without a null check. A MAX_HP buff
	/// also refills HP to the new maximum after Apply.
	/// </summary>
	public void AddBuff(BUFF_TYPE buffType, Buff buff) { // 버프 타입과 버프 정보에 대한 정보를 입력받아서 해당 타입에 버프 추가
		if (!_buffs.ContainsKey(buffType)) {
			_buffs.Add(buffType, new List<Buff>()); 
		}
		_buffs[buffType].Add(buff);
		Apply();
		if(buffType == BUFF_TYPE.MAX_HP) // buff타입이 MAX_HP 일 때 체력 회복
		{
			Owner.Status.HP = Owner.Status.MaxHP;
		}
	}

	/// <summary>
	/// A permanent buff starts with 1 turn. The countdown clamps Turns to 0, but Permanent keeps
	/// IsRunning true, so the buff stays until it is cleared.
	/// </summary>
	public void AddPermanentBuff(BUFF_TYPE buffType, float value, int _id = -1) { 
		var buff = new Buff(value, 1, true, _id); // 영구적으로 남을 버프 생성
		AddBuff(buffType, buff); // 버프 추가
	}

	public void ClearBuff() { // 클리어 버프. 모든 타입의 버프 리스트를 비움.
		foreach (var list in _buffs.Values) {
			list.Clear();
		}
		Apply();
	}

	public void ClearBuff(BUFF_TYPE buffType) { // 특정 타입의 버프 파괴
		if (_buffs.ContainsKey(buffType)) {
			_buffs[buffType].Clear();
		}
	}

	/// <summary>
	/// The matches are copied with ToList before removal, because removing items while enumerating
	/// the live list would throw.
	/// </summary>
	public void ClearBuff(BUFF_TYPE type, int bid)
	{
		if (_buffs.ContainsKey(type) && _buffs[type].Count > 0)
		{
			IEnumerable<Buff> cbuf = _buffs[type].Where(b => b.ID == bid).ToList();
			foreach ( var cb in cbuf)
			{
				_buffs[type].Remove(cb);

			}
		}
	}

	/// <summary>
	/// Every enum value gets an empty list, so later lookups by type always find one.
	/// </summary>
	public override void Init(CharacterParameter parameter)
	{
		_buffs = new Dictionary<BUFF_TYPE, List<Buff>>();
		foreach (BUFF_TYPE buffType in Enum.GetValues(typeof(BUFF_TYPE)))
		{
			_buffs[buffType] = new List<Buff>();
		}
	}

	public void OnRestored() {
		Apply();
	}

	public IEnumerator OnTurnStart()
	{
		yield break;
	}

	/// <summary>
	/// Every buff, permanent ones included, loses one turn at each turn end.
	/// </summary>
	public IEnumerator OnTurnEnd() // 턴이 끝나면 
	{
		foreach (var list in _buffs.Values) 
		{
			UpdateBuffList(list); // 관련 업데이트를 실시
		}
		yield break;
	}

	private float SumBuffValues(List<Buff> list) { 
		float value = 0.0f;
		foreach (var buff in list) { // 리스트의 모든 버프를 돌며
			value += !buff.IsRunning ? 0.0f : buff.BuffValue; // 해당 버프가 실행되지 않는 버프면 현재 버프는 0으로 만들고, 실행되는 버프면 해당 버프의 Value를 해당 턴에 가지고 있는 Value에 합산
		}
		return value; // 원하는 버프의 특정 턴동안 총 Value를 의미함
	}

	private int SumBuffTurns(List<Buff> list) { // buffturns는 List<Buff>형(<=각 Buff는 버프 타입/ 얼마나 지속되는지/ 영구적인 버프인지/ 실제 버프 value로 구성)이 인자로 주어질 때
		int value = 0;
		foreach (var buff in list) { // 리스트의 모든 버프를 돌며
			value += !buff.IsRunning ? 0 : buff.Turns; // 해당 버프가 실행되지 않는 버프면 현재 버프는 0으로 만들고, 실행되는 버프면 해당 버프의 턴을 해당 턴에 가지고 있는 value에 합산
		}
		return value; // 원하는 버프의 특정 턴동안 총 Value를 의미함
	}

	private void UpdateBuffList(List<Buff> list) {
		// The loop runs over a snapshot because expired buffs are removed from the list inside it.
		// A buff with 1 turn drops to 0 here and is removed at this same turn end.
		foreach (var b in list.ToArray()) { // 버프 리스트의 각 버프들을 돌며
			b.Turns -= 1; // 버프의 턴 동안 수행을 하나씩 빼고
			if (!b.IsRunning) { // 버프가 지속되지 않는다면
				list.Remove(b); // 버프 리스트의 해당 버프를 없애주고
				Apply();
			}
		}
	}

	private void Apply() {
	}
}

[System.Serializable]
public class Buff {
	private XorFloat _buffValue;  // 버프 value를 저장
	private XorInt _turns; // 버프 턴수를 저장
	private bool _permanent;
	private int _bid; // 아이디 내장

    public Buff() {
    }

	public Buff(float buffValue, int turns, bool permanent, int id) { // 버프의 value값, 적용 턴, 영구 지속, 버프id 선언
		_buffValue = new XorFloat(buffValue); 
		_turns = new XorInt(turns);
		_permanent = permanent;
		_bid = id;
	}

	public float BuffValue { get { return _buffValue.value; } set { _buffValue.value = value; } } // buffvalue의 getset

	public int Turns { // turns의 getset
		get { return _turns.value; }
		// Negative values are clamped to 0, so repeated decrements stop at zero.
		set { _turns.value = value < 0 ? 0 : value; } // get : _turns를 껍질을 깐 value return, set : 지속시간이 0보다 작으면 0으로, 아니면 입력된 turns값으로 설정
	}

	public bool Permanent { get { return _permanent; } set { _permanent = value; } } // permanent의 각각 get(해당 버프가 영구적인지 반환), set(영구지속버프인지 설정)으로 구현

	/// <summary>
	/// A non-permanent buff counts as running while Turns is at least 1.
	/// </summary>
	public bool IsRunning { get { return _permanent || 0 < Turns; } } // 영구적인지 여부 참.거짓/ 턴수가 0보다 크면 참.거짓

	public int ID // _bid(id)의 get
	{
		get { return _bid; }
	}

}
