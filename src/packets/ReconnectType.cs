/// <summary>
/// Four byte-backed codes, CONNECT through PACKET, numbered 0 to 3 by declaration order.
/// </summary>
public enum ReconnectType : byte
{
	CONNECT,
	PING,
	ERROR,
	PACKET
}
