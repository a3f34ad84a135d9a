/*
 * Checks the packet layer without a running client. PacketTypeManager must map every PacketType to
 * a Packet class and most classes back to their type. PacketCodec must rebuild whole packets from
 * UTF-8 bytes fed in small chunks. A batch packet's string field must decode into its own packets
 * with a second codec.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xunit;

public class NetworkCodecTests {
	[Fact]
	public void everyPacketTypeMapsToAClassAndBack() {
		PacketTypeManager types = new PacketTypeManager();
		foreach (PacketType type in Enum.GetValues(typeof(PacketType))) {
			Type packetClass = types.getType(type);
			Assert.True(typeof(Packet).IsAssignableFrom(packetClass), type.ToString());
			// PacketVoid is left out of the reverse check, and every other class must map back to
			// the same type.
			if (packetClass != typeof(PacketVoid)) {
				Assert.Equal(type, types.getPacketType(packetClass));
			}
		}
		Assert.Equal(typeof(PacketFightScene), types.getType(PacketType.FIGHT_SCENE));
	}

	[Fact]
	public void streamCutMidPacketIsReadWhole() {
		// The fields hold '|' and Cyrillic, so they must survive encoding, and some cuts fall
		// inside a two-byte UTF-8 character.
		string wire = PacketCodec.encode(new PacketStartLogin("bob", "pa|ss"))
			+ PacketCodec.encode(new PacketChatMessage(3, "Зябкое | Ущелье"))
			+ PacketCodec.encode(new PacketAppState(PacketAppState.State.EXIT));
		byte[] bytes = Encoding.UTF8.GetBytes(wire);
		PacketCodec codec = new PacketCodec();
		List<Packet> packets = new List<Packet>();
		// The bytes go in 7 at a time, and Math.Min trims the last chunk, so the codec has to keep
		// partial data between reads.
		for (int i = 0; i < bytes.Length; i += 7) {
			int count = Math.Min(7, bytes.Length - i);
			packets.AddRange(codec.read(new ArraySegment<byte>(bytes, i, count).ToArray(), count));
			if (i == 0) {
				// The first 7 bytes hold no whole packet, so nothing is returned yet.
				Assert.Empty(packets);
			}
		}
		Assert.Equal(3, packets.Count);
		PacketStartLogin login = Assert.IsType<PacketStartLogin>(packets[0]);
		Assert.Equal("pa|ss", login.password);
		PacketChatMessage message = Assert.IsType<PacketChatMessage>(packets[1]);
		Assert.Equal(3, message.chatId);
		Assert.Equal("Зябкое | Ущелье", message.message);
		Assert.Equal((int) PacketAppState.State.EXIT, Assert.IsType<PacketAppState>(packets[2]).state);
	}

	[Fact]
	public void batchStringIsReadIntoItsPackets() {
		PacketBatch batch = new PacketBatch();
		batch.packets = PacketCodec.encode(new PacketLocationNotify(8)) + PacketCodec.encode(new PacketFightLeave(1));
		// The trailing fragment is an unfinished packet, so only the batch comes out of this read.
		List<Packet> outer = new PacketCodec().read(PacketCodec.encode(batch) + "\"INITOK\"|{\"pa");
		List<Packet> inner = new PacketCodec().read(Assert.IsType<PacketBatch>(Assert.Single(outer)).packets);
		Assert.Equal(2, inner.Count);
		Assert.Equal(8, Assert.IsType<PacketLocationNotify>(inner[0]).locationId);
		Assert.Equal(1, Assert.IsType<PacketFightLeave>(inner[1]).mode);
	}
}
