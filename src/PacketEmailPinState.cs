/*
 * Applies the email pin state. Every time, it enables the account button, stores the state in
 * AccountManager and gives the email to the verify screen. Navigation happens in two cases only.
 * PIN, while a rebind, simple-bind or start-pin screen is current, unlocks the screen and replaces
 * it with the verify screen. TO_MANY_ATTEMPTS, while the verify screen is current, shows the
 * personage manage screen. Any other combination changes no screen.
 */
using UnityEngine;
public class PacketEmailPinState : Packet {
	public State state;
	public string email;
	
	public override void doJob(PacketContext context) {
        Debug.Log("PacketEmailPinState: " + state + ", " + email);
        AccountManager manager = AccountManager.Instance;
        manager.AccountButtonEnabled = true;
		manager.PinState = state;
		ScreenEmailBindVerify.Instance.setEmail(email);
		ScreenManager sm = ScreenManager.Instance;
		ScreenParent curScreen = sm.getCurrentScreen();
		if (state == State.PIN && (curScreen == ScreenEmailRebind.Instance || curScreen == ScreenEmailSimpleBind.Instance || curScreen == ScreenEmailStartPin.Instance)) {
			ScreenParent.screenUnlock();
			sm.popAndHideCurrentScreen();
			ScreenEmailBindVerify.Instance.show(sm);
        }
        else if (state == State.TO_MANY_ATTEMPTS && curScreen == ScreenEmailBindVerify.Instance) {
            ScreenPersonageManage.Instance.show(sm);
        }
	}
	public enum State {
		NO_PIN = 0,
		PIN = 1,
        TO_MANY_ATTEMPTS = 2
	}
}
