/*
 * Singleton in-game menu. show picks a button style by screen size, draws the background and a
 * blackout layer, pushes this screen onto ScreenManager, then builds the buttons. Three stacked
 * buttons switch character, go back, or quit. Two buttons aligned by their Right pivot sit level
 * with the top and bottom buttons and toggle music and sound. Each toggle flips the stored
 * setting, swaps its icon, applies the new state to Audio and saves Settings.
 */
using UnityEngine;

public class ScreenExitDialogBox : ScreenParent
{
    private Style buttonStyle;

    private static readonly ScreenExitDialogBox _instance = new ScreenExitDialogBox();
    public static ScreenExitDialogBox Instance { get { return _instance; } }

    public override void show(ScreenManager _sm)
    {
        if (_sm.gSize == GSize.G480)
        {
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        // Background and blackout are drawn before the screen is pushed and its panel is built.
        showBackround(_sm);
        showBackroundBlackout(_sm);
        _sm.pushScreen(this);
        create(_sm);
    }

    private void create(ScreenManager _sm)
    {
        UIPanel root = _sm._panel;
        GSize gSize = _sm.gSize;

        UIPanel panel = ScreenUtils.addPanel(root.gameObject, "panel", -1);
        panelScreen = panel;

        int ww;
        int hh;
        int offset;
        int offsetMusic;
        if (gSize == GSize.G480)
        {
            ww = ScaleUtils.scaledPosition(214);
            hh = ScaleUtils.scaledPosition(43);
            offset = ScaleUtils.scaledPosition(9);
            offsetMusic = -ScaleUtils.scaledPosition(50);
        }
        else
        {
            ww = ScaleUtils.scaledPosition(319);
            hh = ScaleUtils.scaledPosition(64);
            offset = ScaleUtils.scaledPosition(15);
            offsetMusic = -ScaleUtils.scaledPosition(70);
        }
        ImageButtonControl button = ScreenUtils.addImageSlicedButton(panel.gameObject, "item",
            "a1_button-2", "a1_button-2-selected", ww, hh, buttonStyle, "diff_personage", UIWidget.Pivot.Center, new Vector3());

        // Same three-row layout as the start screen: y = hh + offset, 0 and -(hh + offset).
        ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Center, new Vector3(0, hh + offset, -1f));
        // The message box is popped first, then the character management screen is shown on the
        // shared manager.
        button.button.addClickEvent(delegate { ScreenManager.Instance.popMsgBox(); ScreenPersonageManage.Instance.show(ScreenManager.Instance); });

        button = ScreenUtils.addImageSlicedButton(panel.gameObject, "item",
            "a1_button-2", "a1_button-2-selected", ww, hh, buttonStyle, "back_to_personage", UIWidget.Pivot.Center, new Vector3());

        ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Center, new Vector3());
        button.button.addClickEvent(onBackPressed);

        button = ScreenUtils.addImageSlicedButton(panel.gameObject, "item",
            "a1_button-2", "a1_button-2-selected", ww, hh, buttonStyle, "exit_game", UIWidget.Pivot.Center, new Vector3());

        ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.Center, new Vector3(0, -(hh + offset), -1f));
        button.button.addClickEvent(delegate
        {
            // The exit state is sent before Application.Quit, inside the darkening action wrapper.
            screenDarkActionOnQuit(ScreenManager.Instance, delegate
            {
                NetworkManagerAsync.instance.sendAppState(PacketAppState.State.EXIT);
                Application.Quit();
            });
        });

        // Each toggle's icon starts from the saved setting.
        string spriteName = getMusicSprite(Settings.isMusic());
        ImageButton2Control musicButton = ScreenUtils.addImageButton2Sprite(panel.gameObject, "music", "a1_button-3", "a1_button-3-selected", spriteName, Vector3.zero);

        // offsetMusic is negative with a Right pivot, so the toggle sits level with the top
        // button.
        ScreenUtils.setPosition(musicButton.gameObject, UIWidget.Pivot.Right, new Vector3(offsetMusic, hh + offset, -1f));
        musicButton.button.addClickEvent(delegate
        {
            // toggleMusic returns the new state, which drives the icon, Audio and the saved
            // Settings in that order.
            bool on = Settings.toggleMusic();
            musicButton.sprite2.spriteName = getMusicSprite(on);

            Audio.setMusicEnabled(on);
            Settings.save();
        });

        spriteName = getSoundSprite(Settings.isSounds());
        ImageButton2Control soundButton = ScreenUtils.addImageButton2Sprite(panel.gameObject, "sound", "a1_button-3", "a1_button-3-selected", spriteName, Vector3.zero);

        ScreenUtils.setPosition(soundButton.gameObject, UIWidget.Pivot.Right, new Vector3(offsetMusic, -(hh + offset), -1f));
        soundButton.button.addClickEvent(delegate
        {
            bool on = Settings.toggleSounds();
            soundButton.sprite2.spriteName = getSoundSprite(on);

            Audio.setSoundsEnabled(on);
            Settings.save();

            // Besides Audio, each UICustomPlaySound component that NGUITools.FindActive returns is
            // enabled or disabled to match.
            var controls = NGUITools.FindActive<UICustomPlaySound>();
            for (int i = 0; i < controls.Length; i++)
            {
                controls[i].enabled = on;
            }
        });
    }

    private string getMusicSprite(bool musicOn)
    {
        return musicOn ? "a1_music-on" : "a1_music-off";
    }

    private string getSoundSprite(bool soundOn)
    {
        return soundOn ? "a1_sound-on" : "a1_sound-off";
    }

}
