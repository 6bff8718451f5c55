/*
 * Connects a stage object's local Operator to the network. Awake subscribes SendPackets to the
 * operator's OperationsExecuting event, applies OFFLINE mode and collects packet filters from the
 * same GameObject. ChangeNetworkMode decides whether local operations run, whether they are sent,
 * and whether the network AI is enabled. While sending is on, each executing operation is turned
 * into a packet, checked against every filter, stamped with turn data and the owner id, and sent
 * through the WebSocket.
 */
using UnityEngine;
using System.Linq;

public class Coop_Helper :MonoBehaviour{
	
	StageObjectBase Owner;
	
	bool _packetSendingEnabled;
	Operator _operator;
	bool _networkOperatorInitialized;
	COOP_NETWORK_MODE networkMode;
	Logic_Character_NetworkAI _networkAI;
	IOperationPacketFilter[] _filters;
	
	static Logger _logger = Logging.GetLogger("root.coop-helper");
	Operator normal_operator
	{
		get
		{
			if (!_operator)
			{
				_operator = GetComponent<Operator>();
			}
			return (_operator);
		}
	}

	Logic_Character_NetworkAI networkAI
	{
		get
		{
			if (!_networkAI)
			{
				_networkAI = GetComponent<Logic_Character_NetworkAI>();
			}
			return (_networkAI);
		}
	}

	// Use this for initialization
	public	void	Awake()
	{
		Owner = GetComponent<StageObjectBase>();
		normal_operator.OperationsExecuting += SendPackets;
		ChangeNetworkMode(COOP_NETWORK_MODE.OFFLINE);
		
		//filters
		_filters = GetComponents(typeof(IOperationPacketFilter)).Cast<IOperationPacketFilter>().ToArray();
	}
	
	public void	ChangeNetworkMode(COOP_NETWORK_MODE mode)
	{
		if (networkMode == mode)
		{
			return;
		}
		Logging.GetLogger("root.coop-helper").LogDebug(
							"Change network mode from `{0}' into `{1}'@{2}.",
							networkMode, mode, Owner);
		networkMode = mode;
		// The modes work as follows. OFFLINE runs local operations without sending them. SENDER
		// runs and sends them. RECEIVER ignores them and enables the network AI.
		// INTERCOMMUNICATION runs them, sends them and enables the AI.
		switch (networkMode)
		{
		case	COOP_NETWORK_MODE.OFFLINE:
			normal_operator.IgnoreOperations = false;
			_packetSendingEnabled = false;
			if (networkAI != null) {
				networkAI.enabled = false;
			}
			break;
		case	COOP_NETWORK_MODE.SENDER:
			normal_operator.IgnoreOperations = false;
			_packetSendingEnabled = true;
			if (networkAI != null) {
				networkAI.enabled = false;
			}
			break;
		case	COOP_NETWORK_MODE.RECEIVER:
			normal_operator.IgnoreOperations = true;	// NOTE: even if operations are from network not locally.
			_packetSendingEnabled = false;
			if (networkAI != null) {
				networkAI.enabled = true;
			}
			break;
		case	COOP_NETWORK_MODE.INTERCOMMUNICATION:
			normal_operator.IgnoreOperations = false;
			_packetSendingEnabled = true;
			if (networkAI != null) {
				networkAI.enabled = true;
			}
			break;
		}
	}
	
	void Update()
	{
		// do once at the first update
		if (!_networkOperatorInitialized && Owner.NetworkOperator)
		{
			Operator networkOperator = Owner.NetworkOperator;
			networkOperator.OperationsExecuting += (sender, e) => {
				foreach (PlayerRubberStateOperation operation in e.Operations.OfType<PlayerRubberStateOperation>()) {
					operation.Force = true;
				}
			};
			_networkOperatorInitialized = true;
		}
	}
	
	public	void	SendPackets(object sender, OperationsExecutionEventArgs e)
	{
		if (_packetSendingEnabled) {
			foreach (Operation operation in e.Operations) {
				Coop_Model_OperationPacket packet = Coop_Model_OperationPacket.ToPacket(operation);
				// An operation with no packet conversion is logged and skipped, and the rest of
				// the batch is still sent.
				if (packet == null) {
					Debug.LogError(string.Format("Convertion from operation `{0}' to packet is NOT defined!", operation.GetType()), this);
					continue;
				}
				
				bool passed;
				if (_filters.Length > 0) {
					// Every filter must accept the packet; with no filters, every packet passes.
					passed = _filters.All((f) => f.FilterPacket(packet));
				} else {
					passed = true;
				}
				
				if (passed) {
					// The time, destination id and turn number are stamped only after filtering,
					// so a rejected packet is logged without them.
					packet.time = BattleManager.I.TurnTime;
					packet.dest_object_id = Owner.Id;
					packet.turn_no = BattleManager.I.TurnNo;
					ValnetixWebSocket.I.Send(packet);
				} else {
					_logger.LogDebug("Packet REJECTED: {0}", packet);
				}
			}
		}
	}
}
