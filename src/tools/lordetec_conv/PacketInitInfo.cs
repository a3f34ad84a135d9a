/// <summary>
/// Carries the client's screen size, platform, user agent, locale, uid, email, push token and
/// referrer; doJob does nothing on receipt.
/// </summary>
class PacketInitInfo : Packet {
    public int screenWidth;
    public int screenHeight;
    public string platform;
    public string userAgent;
    public string locale;

    public string uid;
    public string email;

    public string pushToken;

    public string referrer;
    public override void doJob(PacketContext context) {
    }
}
