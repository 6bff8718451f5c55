/*
 * Picks the DarkLightDemon's next action each time Play is called. A Down lightning state runs the
 * exhaust operation and a Lightning state runs the lightning operation. In any other state, a
 * weighted lottery chooses between an energy ball, a stun ball and a lightning scatter. Ball
 * targets and scatter grid picks use a System.Random seeded from the owner's seed. The lottery
 * itself uses UnityRandomLottery. Scatter points are stage grid points that lie inside the folded
 * wall and have no stage object within a radius of 2. They are spaced out so that chosen points
 * avoid each other's immediate neighbours.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// 闇属性光魔族AI。
/// </summary>
public class DarkLightDemonAI : MonoBehaviour, ICharacterAI {
    private DarkLightDemon _owner;
    System.Random m_random;

    private UnityRandomLottery m_lottery = new UnityRandomLottery();

    private void Awake() {
        // The owner has to be resolved here because the random seed is read from it straight away.
        _owner = UnityUtils.GetComponent<DarkLightDemon>(this, true);
        m_random = new System.Random(_owner.GetRandomSeed());
    }

    enum ActionType {
        EnergyBall,
        StunBall,
        Lightning,
    }

    /// <summary>
    /// The state value follows the comment in GetTargetPoint: 0 is free, 1 is blocked as a
    /// neighbour, 2 is already chosen.
    /// </summary>
    class TargetGridPoint {
        public Vector3 pos;
        public int x;
        public int y;
        public int state;
    }

    public void Play() {
        // Down is checked before Lightning, and only a None state reaches the lottery.
        if (_owner.LightningState == DarkLightDemon.LightningType.Down) {
            _owner.Operator.ExecuteOperations(new DarkLightDemonExhaustOperation());
        } else if (_owner.LightningState == DarkLightDemon.LightningType.Lightning) {
            _owner.Operator.ExecuteOperations(new DarkLightDemonLightningOperation());
        } else {
            SelectAction();
        }
    }

    private void SelectAction() {
        // The second arguments are 30, 30 and 40. The weight array below must keep the ActionType
        // order, because the chosen index is cast to that enum.
        var energyBallProb = _owner.GetParameter(DarkLightDemon.ATTACK_NUMBERS.CHOICE_RATE_ENERGY_BALL, 30);
        var stunBallProb = _owner.GetParameter(DarkLightDemon.ATTACK_NUMBERS.CHOICE_RATE_STUN_BALL, 30);
        var lightningProb = _owner.GetParameter(DarkLightDemon.ATTACK_NUMBERS.CHOICE_RATE_LIGHTNING, 40);

        var index = m_lottery.ChooseIndex(new double[] { energyBallProb, stunBallProb, lightningProb });
        switch ((ActionType) index)
        {
            case ActionType.EnergyBall:
            // Any index outside the enum also falls through to the energy ball.
            default:
                _owner.Operator.ExecuteOperations(new DarkLightDemonEnergyBallOperation
                {
                    Target = UnityUtils.ChooseOne(StageObjectManager.I.NonReserveCharacters.Friends().Alive(), m_random)
                });
                break;
            case ActionType.StunBall:
                _owner.Operator.ExecuteOperations(new DarkLightDemonStunBallOperation
                {
                    Target = UnityUtils.ChooseOne(StageObjectManager.I.NonReserveCharacters.Friends().Alive(), m_random)
                });
                break;
            case ActionType.Lightning:
                // The idle effect is switched off before the scatter operation is queued.
                _owner.SetIdleEffect(false);
                SetLightning();
                break;
        }
    }

    private void SetLightning()
    {
        // SCATTER_NUM sets how many points are requested, with 8 passed as the second argument.
        var positions = SearchAttackPoint(_owner.GetParameter(DarkLightDemon.ATTACK_NUMBERS.SCATTER_NUM, 8)).ToArray();
        _owner.Operator.ExecuteOperations(new DarkLightDemonScatterOperation {RandomSeed = _owner.GetRandomSeed(), ScatterPositions = positions});
    }

    private List<Vector3> SearchAttackPoint(int _num)
    {
        //グリッド座標を取得する
        var points = AIUtil.GridPoints(Stage.I);

        var targetPoints = new List<TargetGridPoint>();

        // y counts rows of the grid and x counts positions within a row, giving each point its
        // grid coordinates for the neighbour checks.
        int y = 0;
        foreach (var l in points)
        {
            int x = 0;
            foreach (var o in l)
            {
                var g = new TargetGridPoint { pos = o, x = x, y = y };
                targetPoints.Add(g);
                x++;
            }
            y++;
        }

        // Keeps only the points inside the wall outline from CalculateFoldWallPoints(2) whose
        // radius-2 sphere touches no stage object.
        var lists = targetPoints.Where(o => Stage.I.IsInnerPointXZ(o.pos, Stage.I.CalculateFoldWallPoints(2))).Select(point => new {point, sphere = new Sphere(point.pos, 2.0f)}).Where(a => !a.sphere.StageObjectsIntersectsWith().Any()).Select(a => a.point);

        var result = new List<Vector3>();

        GetTargetPoint(_num, lists.ToList(), ref result);

        return result;
    }

    /// <summary>
    /// Picks random free cells, marks each pick as used (2) and blocks the free cells in the
    /// surrounding 3x3 block (1). For example, picking [3,4] blocks x 2 to 4 and y 3 to 5. When the
    /// free cells run out, the blocked cells are freed and the method recurses for the remaining
    /// count. It stops early when every cell is used.
    /// </summary>
    private int GetTargetPoint(int _num, List<TargetGridPoint> _points, ref List<Vector3> result)
    {
        //0=None,1=NotUsing,2=Used
        List<int> sri = new List<int>();

        foreach (var grid in _points)
        {
            if (grid.state == 0)
            {
                // Cells are encoded as x * 1000 + y and decoded below with / 1000 and % 1000. For
                // example, [3,12] becomes 3012, which decodes to 3 and 12. This holds while y is
                // below 1000.
                sri.Add(grid.x * 1000 + grid.y);
            }
        }

        for (int i = 0; i < _num; i++)
        {
            //利用可能なグリッドがないので除外したグリッドを戻す
            if (sri.Count <= 0)
            {
                // count covers every cell that is not used. These are all blocked cells here,
                // because free cells are always in sri.
                int count = 0;
                foreach (var grid in _points)
                {
                    if (grid.state != 2)
                    {
                        grid.state = 0;
                        count++;
                    }
                }
                //まだ利用可能なグリッドがないので終了
                if (count <= 0)
                {
                    return result.Count;
                }

                // The recursion rebuilds sri from the freed cells and asks for the _num - i points
                // still missing.
                return GetTargetPoint(_num - i, _points, ref result);
            }

            //乱数の取得
            int rd = m_random.Next(0, sri.Count);
            foreach (var o in _points)
            {
                int x = sri[rd] / 1000;
                int y = sri[rd] % 1000;

                if (o.x == x && o.y == y)
                {
                    Debug.Log("Select Grid : [" + o.x + "," + o.y + "] - " + o.pos);
                    result.Add(o.pos);
                    o.state = 2;
                    // Removes by value, so this is the same code that was drawn at index rd.
                    sri.Remove(sri[rd]);

                    foreach (var t in _points)
                    {
                        if (t.state == 0)
                        {
                            if (t.x >= x - 1 && t.y >= y - 1 && (t.x <= x + 1 && t.y <= y + 1))
                            {
                                t.state = 1;
                                sri.Remove(t.x * 1000 + t.y);
                            }
                        }
                    }
                    break;
                }
            }
        }
        return result.Count;
    }

}
