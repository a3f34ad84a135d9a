using UnityEngine;


/// <summary>
/// Пакет содержит информацию об ошибке ввода имени или login'а
/// </summary>
public class PacketLoginError : Packet {
	
	public PacketLoginError() {
	}

	/// <summary>
	/// Input is unlocked first; otherwise the user would stay blocked on the management screen.
	/// </summary>
	public override void doJob(PacketContext context) {
		Debug.Log ("PacketLoginError");
		ScreenParent.screenUnlock();
		ScreenManager sm = ScreenManager.Instance;
		ScreenParent parent = sm.getCurrentScreen();
		// It is not pushed again as root when it is already current.
		if (parent != ScreenPersonageManage.Instance) {
			// go to result:
			ScreenPersonageManage.Instance.showAsRoot(sm);
		}
	}
}
