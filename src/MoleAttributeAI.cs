/*
 * Decides each turn's action for a MoleAttribute with the same flow as MoleAI. It counts the turn,
 * enters the defense-up state on that turn, and otherwise draws a weighted attack while surfaced.
 * While diving, it counts dive turns until the dive attack.
 */
using UnityEngine;

public class MoleAttributeAI : MonoBehaviour, ICharacterAI
{
    MoleAttribute _owner;

    UnityRandomLottery lottery = new UnityRandomLottery();

    public void Play()
    {
        CharacterBase target = _owner.NearestOpponent();

        if (target == null)
        {
            Debug.LogError("target is null");
            // With no opponent, the mole resets to its default state and ends its turn.
            _owner.Operator.ExecuteOperations(
                new CharacterStateOperation(),
                new FinishTurnOperation()
             );
            return;
        }

        // パスを探す。
        Vector3[] points = _owner.FindPath(target);
        // This is incremented before the comparison, so a DefenseUPTurn of 1 fires on the very
        // first turn. It fires only once, since only equality is tested.
        _owner.TurnCount++;
        // ターンが防御力UPターンの場合。
        if (_owner.TurnCount == _owner.DefenseUPTurn())
        {
            _owner.Operator.ExecuteOperations(
            new CharacterStateOperation() { State = Logic_Character_State.STATE.MOLE_DEFENSE_UP }
            );
            return;
        }
        if (!_owner.Dive)
        {
            // The weights come in the order scratch, grave, dive. Dive has weight 0 until
            // turnCount passes DefenseUPTurn.
            int probabilityIndex = lottery.ChooseIndex(_owner.AttackProbability());
            // どの攻撃を行うのかを判別する
            switch (probabilityIndex)
            {
                // スクラッチ攻撃
                case 0:
                    // This moves to points[1], the second path point, so the path needs at least
                    // two entries.
                    _owner.Operator.ExecuteOperations(new MoleMoveOperation() { TargetPoint = points[1] });
                    break;

                // 地震攻撃
                case 1:
                    _owner.Operator.ExecuteOperations(new MoleGraveAttackOperation() { AttackTarget = target });
                    break;

                // 潜行
                case 2:
                    _owner.Operator.ExecuteOperations(
                        new CharacterStateOperation() { State = Logic_Character_State.STATE.MOLE_DIVE }
                    );
                    break;
            }
        }
        else
        {
            // Counting starts from 0 at the dive, so a DiveTurn of 3 gives two move turns and then
            // the attack.
            _owner.DiveTurnCount++;
            // 潜行が終わる目標のターンになったら　　ターンによる判別
            if (_owner.DiveTurnCount == _owner.DiveTurn())
            {
                _owner.Operator.ExecuteOperations(
                    new CharacterStateOperation() { State = Logic_Character_State.STATE.MOLE_DIVE_ATTACK }
                );
            }
            // 潜っている途中なら
            else
            {
                _owner.Operator.ExecuteOperations(
                    new MoleMoveOperation() { TargetPoint = points[1] }
                );
            }
        }
    }

    void Awake()
    {
        _owner = this.GetComponent<MoleAttribute>(true);
    }
}
