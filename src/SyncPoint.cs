/*
 * Runs one network sync step in a co-op battle. The sender builds a packet, stamps it with the
 * turn time and sends it. It then waits for a SYNC_POINT reply whose sync_no matches the returned
 * packet number, and records half the round trip as TimeDifference. The receiver waits for any
 * packet of type T, answers with a SYNC_POINT carrying that packet's sequence number and time, and
 * hands the packet to onreceived. Outside co-op, completion runs at once. On timeout or lost
 * connection, the disconnect and completion callbacks run and the socket is closed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 通信上の同期ポイント
/// </summary>
public class SyncPoint<T> where T:Coop_Model_SyncPoint
{
	private static Logger _logger = Logging.GetLogger("root.syncpoint");

	/// <summary>
	/// タイム差分
	/// </summary>
	public float TimeDifference
	{
		get;
		private set;
	}

    /// <summary>
    /// When true, Start shows the connecting indicator and the wrapped completion hides it.
    /// </summary>
    private bool disp_coonecting = true;

	public SyncPoint()
	{
	}

    public SyncPoint(bool auto_dispconnecting)
    {
        disp_coonecting = auto_dispconnecting;
    }
	/// <summary>
	/// 同期ポイントを開始する
	/// </summary>
	/// <param name="createmodel">同期開始と共に送信するパケットをにモデルを生成する関数</param>
	/// <param name="oncomplete">同期完了したときにコールするデリゲート</param>
	/// <param name="is_sender">送信側かどうか。true:送信側。false:受信側</param>
	/// <param name="timeout_time">タイムアウトの時間</param>
	public void Start(Func<T> createmodel, Action<T> onreceived, Action oncomplete, bool is_sender, float timeout_time=60, Action ondisconnect=null)
	{
        // Wraps the callback so the connecting indicator is hidden before the caller's code runs.
        // A null callback is skipped once this wrapper runs.
        var new_oncomplete = oncomplete;
        oncomplete = () =>
        {
            if (disp_coonecting)
            {
                GUIManager.I.DispConnecting(false);
            }
            
            if (new_oncomplete != null)
            {
                new_oncomplete();
            }
        };

		// 送信データを作る
		int packet_no = -1; // 同期ポイント番号
		// Outside co-op the caller's callback runs directly, so the indicator is neither shown nor
		// hidden.
		if (!CoopManager.I.IsCoop)
		{
			if (new_oncomplete != null)
			{
				new_oncomplete();
			}
			return;
		}

        if (disp_coonecting)
        {
            GUIManager.I.DispConnecting();
        }

		if( is_sender )
		{
			if(createmodel==null)
			{
				return ;
			}

            var model = createmodel();
            // This turn time comes back in the receiver's SYNC_POINT reply and is used for the
            // round trip.
            model.time = BattleManager.I.TurnTime;
			packet_no = ValnetixWebSocket.I.Send(model);
		}
        CoopManager.I.StartCoroutine(
			FinishSync(onreceived, oncomplete, is_sender, packet_no, timeout_time, ondisconnect)
		);
	}

	/// <summary>
	/// 同期を終了する。runner
	/// </summary>
	/// <returns></returns>
	IEnumerator FinishSync( Action<T> onreceived, Action oncomplete, bool is_sender, int packet_no, float timeout_time, Action ondisconnect )
	{
		float timer=0;

		_logger.LogDebug("SyncPoint (#{0}) started as {1}.", packet_no, is_sender ? "sender" : "receiver");

        var type = typeof(T);
        // Adding the loggers with += works even when a callback is null on entry, since null plus
        // a delegate yields that delegate.
        onreceived += packet =>
        {
            _logger.LogDebug("SyncPoint (#{0}, #{1}) received the packet.", packet_no, type);
        };
        oncomplete += () =>
        {
            _logger.LogDebug("SyncPoint (#{0}, #{1}) completed.", packet_no, type);
        };
        ondisconnect += () =>
        {
            _logger.LogWarning("SyncPoint `{0}, #{1}' disconnected.", packet_no, type);
        };

		// フォールバッ
		if (!CoopManager.I.IsCoop)
		{
			oncomplete();
			yield break;
		}
		while(true)
		{
			timer+=Time.deltaTime;
			// The timer adds scaled deltaTime, so a slowed timeScale stretches the real time
			// before timeout.
			if( timeout_time<=timer || ValnetixWebSocket.I.IsConnected()==false)
			{
				// 強制終了
				_logger.LogDebug("SyncPoint (#{0}) disconnected.", packet_no);
				ondisconnect();
				oncomplete();
				ValnetixWebSocket.I.DetectFault();
				ValnetixWebSocket.I.Close();
				yield break;
			}
			// 同期ポイント発見
			if( is_sender )
			{
				// 送信側
				foreach (var model in CoopManager.I.PacketReceiver.packets)
				{
					if( model.packet_type==PACKET_TYPE.SYNC_POINT )
					{
						var sync = (Coop_Model_SyncPoint)model;
						if( sync.sync_no == packet_no)
						{
							// For example, a packet sent at turn time 10.0 with its reply seen at
							// 10.4 gives rtt 0.4 and TimeDifference 0.2.
							float rtt = BattleManager.I.TurnTime-sync.time;
							Debug.Log( string.Format("rtt = {0}",rtt));
							TimeDifference = rtt/2.0f;
							// 同期完し！ 
							oncomplete();
							// The reply is queued for deletion rather than removed while the
							// packets collection is still being enumerated.
							CoopManager.I.PacketReceiver.AddDeleteQueue(sync);
							yield break;
						}
					}
				}
			}
			else
			{
				// 受信側
				foreach (var model in CoopManager.I.PacketReceiver.packets)
				{
					var packet = model as T;
					if( packet!=null)
					{
						// 同期ポイント発見
						var sync = new Coop_Model_SyncPoint();
						// The sender compares this sequence number with the number its Send call
						// returned.
						sync.sync_no = model.sequence_no;
						sync.packet_type = PACKET_TYPE.SYNC_POINT;
						sync.dest_object_id = 1000;
						sync.turn_no = BattleManager.I.TurnNo;
						// Echoing the sender's own time lets the sender compute the round trip
						// entirely from its own clock.
						sync.time = packet.time;
						ValnetixWebSocket.I.Send(sync);
						onreceived(packet);
						CoopManager.I.PacketReceiver.AddDeleteQueue(packet);
						// 同期完し！ 
						oncomplete();
						yield break;
					}
				}
			}
			yield return null;
		}
	}
}
