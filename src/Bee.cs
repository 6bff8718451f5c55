/*
 * Sets up the bee monster when Init receives its parameters. It parents the hive model at the
 * origin and the queen model at QueenHeight above it. It spawns WorkerNum inactive worker
 * instances that are kept in an array but not parented. The attack countdown starts at
 * CompleteHomeTurnNum; SubState_Bee_CallWorker counts it down and resets it. The properties only
 * expose the cached pieces to the states.
 */
using UnityEngine;

public class Bee : CharacterBase {
	private CharacterBase m_AttaclTarget;
	private BeeParameter m_BeeParam;

	private QueenBee m_QueenBee;
	private WorkerBee[] m_WorkerBee;

	private int m_AttackWaitTurnCount;

	private readonly string MODEL_PATH = "Model/Monster/bee/Bee"; 
	private readonly string QUEEN_MODEL_PATH = "Prefabs/Battle/Monster/Bee/QueenBee"; 
	private readonly string WORKER_MODEL_PATH = "Prefabs/Battle/Monster/Bee/WorkerBee"; 

	protected override void Init(CharacterParameter param) {
		m_BeeParam = param as BeeParameter;
		var model = Instantiate(Resources.Load(MODEL_PATH)) as GameObject;
		var modelTrans = model.transform;
		modelTrans.parent = CacheTrans;
		modelTrans.localPosition = Vector3.zero;
		// AngleAxis with 0 degrees is the identity rotation, so both models face the same way as
		// the bee.
		modelTrans.localRotation = Quaternion.AngleAxis(0f, Vector3.up);
		var queen = Instantiate(Resources.Load(QUEEN_MODEL_PATH)) as GameObject;
		var queenTrans = queen.transform;
		queenTrans.parent = CacheTrans;
		queenTrans.localPosition = new Vector3(0f, BeeParam.QueenHeight, 0f);
		queenTrans.localRotation = Quaternion.AngleAxis(0f, Vector3.up);
		m_QueenBee = queen.GetComponent<QueenBee>();

		var worker = Resources.Load(WORKER_MODEL_PATH);
		m_WorkerBee = new WorkerBee[BeeParam.WorkerNum];
		// Workers are instantiated without a parent, so they start at the scene root and stay
		// inactive until something enables them.
		for (int i = 0; i < m_WorkerBee.Length; i++) {
			var w = Instantiate(worker) as GameObject;
			m_WorkerBee[i] = w.GetComponent<WorkerBee>();
			m_WorkerBee[i].SetActive(false);
		}

		AttackWaitTurnCount = BeeParam.CompleteHomeTurnNum;
	}



	public CharacterBase AttackTarget {
		get { return m_AttaclTarget; }
		set { m_AttaclTarget = value; }
	}

	public BeeParameter BeeParam {
		get { return m_BeeParam; }
	}

	public QueenBee QueenBee {
		get { return m_QueenBee; }
	}

	public WorkerBee[] WorkerBee {
		get { return m_WorkerBee; }
	}

	public int AttackWaitTurnCount {
		get { return m_AttackWaitTurnCount; }
		set { m_AttackWaitTurnCount = value; }
	}
}
