using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoopTests
{
	/// Shape of a packet's payload: engine values and lists beside short fields and their aliases.
	public class MovePacket
	{
		public Vector3 tp;
		public Quaternion rot;
		public float tm;
		public float time { get { return tm; } set { tm = value; } }
		public List<int> cids;
		public List<int> CharacterIds { get { return cids; } set { cids = value; } }
	}

	[Fact]
	public void PacketFieldsComeBackEqualWithEngineValuesAsTheirFieldsOnly()
	{
		var sent = new MovePacket { tp = new Vector3(1.5f, -2f, 3f), rot = Quaternion.Euler(10f, 80f, 0f), tm = 2.5f, cids = new List<int> { 4, 7 } };

		string json = JSONSerializer.Serialize(sent, typeof(MovePacket));
		var got = JSONSerializer.Deserialize<MovePacket>(json);

		Assert.Contains("\"tp\":{\"x\":1.5,\"y\":-2.0,\"z\":3.0}", json);
		Assert.DoesNotContain("normalized", json);
		Assert.DoesNotContain("eulerAngles", json);
		Assert.Equal(sent.tp, got.tp);
		Assert.Equal(sent.rot.x, got.rot.x);
		Assert.Equal(sent.rot.w, got.rot.w);
		Assert.Equal(2.5f, got.time);
		Assert.Equal(new[] { 4, 7 }, got.CharacterIds);
	}
}
