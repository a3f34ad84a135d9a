/// <summary>
/// Carries a Google Play purchase: package name, product id, token and merchant order number,
/// together with userId and senderUserId. The constructor fills every field, and doJob does
/// nothing.
/// </summary>
public class PacketGooglePlayPurchase : Packet {
    public long userId;
    public long senderUserId;
	public string packageName;
	public string productId;
	public string token;
	public string merchantOrderNumber;

    public PacketGooglePlayPurchase(long userId, long senderUserId, string packageName, string productId, string token, string merchantOrderNumber) {
        this.userId = userId;
        this.senderUserId = senderUserId;
		this.packageName = packageName;
		this.productId = productId;
		this.token = token;
		this.merchantOrderNumber = merchantOrderNumber;
	}
	public override void doJob(PacketContext context) {
	}
}
