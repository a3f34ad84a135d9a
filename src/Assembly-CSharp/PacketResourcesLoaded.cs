using UnityEngine;

/// <summary>
/// PacketResourcesLoaded
/// 
/// Пакет передается на сервер после перезаписи файловых данных в ФС
/// </summary>
public class PacketResourcesLoaded: Packet
{
	public int level;
	public int bonusSum;
	
	public PacketResourcesLoaded() {
	}
	
	public PacketResourcesLoaded(int level) {
		this.level = level;
	}
	
	/// <summary>
	/// The flag is cleared and saved before the dialog. A positive bonusSum picks the bonus
	/// variant; zero or negative does not.
	/// </summary>
	public override void doJob(PacketContext context){
		Settings.sendNeedToSendResourcesVersion(false);
        Settings.save();
        ScreenMsgBox.showResourcesDownloaded(bonusSum > 0);
	}
}
