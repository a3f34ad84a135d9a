/*
 * Shows a wait panel while a land request is in flight, then routes the reply to the screen for
 * the land's state. The static show(Mode) sets the mode on the singleton before the instance show
 * builds the wait panel and sends a request. That request is a register action, an unregister
 * action, or a plain land request for the current location. showLand takes a land packet and, only
 * while one of the land screens is current, replaces it with the screen that matches land.state.
 */
using UnityEngine;

public class ScreenLandWait : ScreenParent
{
    public enum Mode
    {
        INFO, REGISTRATION, UNREGISTRATION
    }

    /// <summary>
    /// Chooses which request show sends. As an enum field it starts as INFO until show(Mode) sets
    /// it, and the singleton keeps the last value.
    /// </summary>
    private Mode mode;

	private Style textStyle;

	public ScreenLandWait() {}

	private static readonly ScreenLandWait _instance = new ScreenLandWait();
	public static ScreenLandWait Instance {
		get {
			return _instance;
		}
	}

	public override void show(ScreenManager _sm)
    {
		base.show(_sm);

        if (_sm.gSize == GSize.G480)
        {
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

		// The wait panel is built and made visible before the request goes out.
		create(_sm);
		
		if (mode == Mode.REGISTRATION)
        {
            NetworkManagerAsync.instance.sendLandAction(PacketLandAction.Type.REGISTER);
        }
		else if (mode == Mode.UNREGISTRATION)
        {
			NetworkManagerAsync.instance.sendLandAction(PacketLandAction.Type.UNREGISTER);
		}
        else
        {
			// INFO, and any value other than the two actions, falls back to requesting the land
			// for the current location.
			NetworkManagerAsync.instance.sendLandRequest(getLocationId());
		}
	}

    public static void show(Mode mode)
    {
        Instance.mode = mode;
        Instance.show(ScreenManager.Instance);
    }

	private void create(ScreenManager _sm)
    {
        UIPanel panel = _sm._panel;
		
		UIPanel screenPanel = ScreenUtils.addPanel(panel.gameObject, "panel");
		panelScreen = screenPanel;
		
		GameObject waitGO = NGUITools.AddChild(screenPanel.gameObject);
		waitGO.name = "wait";
		ScreenUtils.setPosition(waitGO, UIWidget.Pivot.Center);
		WaitPanel.create(waitGO, textStyle);
		WaitPanel.setVisi(true);
	}

    public void showLand(PacketLand land)
    {
        ScreenParent currentScreen = ScreenManager.Instance.getCurrentScreen();
        // A reply that arrives after the player has left the land screens is ignored, so it cannot
        // replace an unrelated screen.
        if (currentScreen == Instance || 
            currentScreen == ScreenLand.Instance || 
            currentScreen == ScreenLandRegistration.Instance || 
            currentScreen == ScreenLandQualificationFight.Instance || 
            currentScreen == ScreenLandFight.Instance || 
            currentScreen == ScreenLandFightRegistration.Instance || 
            currentScreen == ScreenLandCaptureFight.Instance)
        {
            // Each state pops the current screen and shows its own screen, and every state but
            // CAPTURE_WAIT also runs the message box check afterward. States not listed do
            // nothing.
            switch (land.state)
            {
                case PacketLand.State.INFO:
                    ScreenManager.Instance.popAndHideCurrentScreen();
                    ScreenLand.show(land);
                    ScreenMsgBox.Instance.check();
                    break;
                case PacketLand.State.QUALIFICATION_REG:
                    ScreenManager.Instance.popAndHideCurrentScreen();
                    ScreenLandRegistration.show(land);
                    ScreenMsgBox.Instance.check();
                    break;
                case PacketLand.State.QUALIFICATION:
                    ScreenManager.Instance.popAndHideCurrentScreen();
                    ScreenLandQualificationFight.show(land);
                    ScreenMsgBox.Instance.check();
                    break;
                case PacketLand.State.CAPTURE_WAIT:
                    ScreenManager.Instance.popAndHideCurrentScreen();
                    ScreenLandFight.show(land);
                    break;
                case PacketLand.State.CAPTURE_REG:
                    ScreenManager.Instance.popAndHideCurrentScreen();
                    ScreenLandFightRegistration.show(land);
                    ScreenMsgBox.Instance.check();
                    break;
                case PacketLand.State.CAPTURE:
                    ScreenManager.Instance.popAndHideCurrentScreen();
                    ScreenLandCaptureFight.show(land);
                    ScreenMsgBox.Instance.check();
                    break;
				// CLOSED goes back to the previous screen without popping first.
				case PacketLand.State.CLOSED:
					ScreenManager.Instance.showPreviousScreen();
					break;
            }
        }
    }
}
