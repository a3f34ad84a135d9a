/*
 * Singleton screen shown while a duel is being arranged. showDuel stores whether the fight is
 * public, then show picks a text style by screen size, sends the duel start request and builds a
 * panel holding the WaitPanel. The back button sends a cancel request and locks the screen until
 * cancelReceived unlocks it and returns to the previous screen.
 */
using UnityEngine;

public class ScreenWait : ScreenParent
{
    private static readonly ScreenWait _instance = new ScreenWait();

	private bool publicFight;
    private Style textStyle;
    
	public ScreenWait () {}
	
	public static ScreenWait Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public override void show (ScreenManager _sm)
	{
		base.show(_sm);

        if (_sm.gSize == GSize.G480)
        {
            // 14 and 18 are base sizes; StyleFactory scales them by pixelSize.
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
        }
        else
        {
            textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
        }
        
        NetworkManagerAsync.instance.sendDuelStart(publicFight);
        // Needs textStyle set above before WaitPanel.create uses it.
        create(_sm);
	}

	public static void showDuel(bool publicFight)
	{
		Instance.publicFight = publicFight;
		Instance.show(ScreenManager.Instance);
	}
	
	public override void onBackPressed()
	{
		NetworkManagerAsync.instance.sendDuelCancelRequest();
        screenLock(ScreenManager.Instance);
	}

    private void create(ScreenManager _sm)
    {
        UIPanel panelParent = _sm._panel;
        UIPanel panel = ScreenUtils.addPanel(panelParent.gameObject, "panel", -1);
        panelScreen = panel;

        GameObject main = NGUITools.AddChild(panel.gameObject);
        main.name = "wait";
        ScreenUtils.setPosition(main, UIWidget.Pivot.Center);
        WaitPanel.create(main, textStyle);
        WaitPanel.setVisi(true);
    }
	
	public void cancelReceived()
	{
        screenUnlock();
		ScreenManager.Instance.showPreviousScreen();
	}
}
