/*
 * Screen for a player without a clan. It shows an offer text chosen from what ClanManager allows
 * and, when creating is allowed, a name field, the platinum price and a create button. Pressing
 * create checks the name pattern, the player's level and their real money, in that order, then
 * asks for confirmation. Only a confirmed request reaches createClan, which locks the screen and
 * sends the name. clanCreateResponse unlocks the screen, opens ScreenClan when an id comes back
 * and shows any error text.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public class ScreenClanNotExist : ScreenParent
{
	private Style style;
	private Style inputStyle;
	private Style buttonStyle;
	private Style buttonStyle1;
	private UIInput nameInput;
	private ClanManager clanManager;
    private string clanName;
    
	private static readonly ScreenClanNotExist _instance = new ScreenClanNotExist();
	public static ScreenClanNotExist Instance => _instance;


    /// <summary>
    /// The screen name is set before base.show. Styles and clanManager are set before create, which
    /// reads both.
    /// </summary>
    public override void show(ScreenManager _sm) {
	    screenName = Localization.Get("Clan");
        base.show(_sm);
		if (_sm.gSize == GSize.G480) {
			inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle1 = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		} else {
			inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle1 = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		
		clanManager = ClanManager.Instance;
        create(_sm);
    }

    private void create(ScreenManager _sm) {
	    UIPanel root = _sm._panel;
	    GSize gSize = _sm.gSize;
	    int _popupOffsetY, _popupDelimeterWidth, _popupWidth, _buttonWidth, _buttonHeight;
	    int _offsetX, _offsetY;
        if (gSize == GSize.G480) {
	        _popupOffsetY = ScaleUtils.scaledPosition(90);
	        _popupDelimeterWidth = ScaleUtils.scaledPosition(4);
	        _buttonWidth = ScaleUtils.scaledPosition(110);
	        _buttonHeight = ScaleUtils.scaledPosition(43);
	        _popupWidth = ScaleUtils.scaledPosition(400);
	        _offsetX = ScaleUtils.scaledPosition(30);
	        _offsetY = ScreenUtils.screenHeight / 2 - ScaleUtils.scaledPosition(80);
        }
        else {
	        _popupOffsetY = ScaleUtils.scaledPosition(130);
	        _popupWidth = ScaleUtils.scaledPosition(600);
	        _popupDelimeterWidth = ScaleUtils.scaledPosition(6);
	        _buttonWidth = ScaleUtils.scaledPosition(164);
	        _buttonHeight = ScaleUtils.scaledPosition(64);
            _offsetX = ScaleUtils.scaledPosition(31);
            _offsetY = ScreenUtils.screenHeight / 2 - ScaleUtils.scaledPosition(78);
        }
	    
        UIPanel panel = ScreenUtils.addPanel(root.gameObject, "panel");
		panel.depth = 1;
		this.panelScreen = panel;
        ScreenUtils.setPosition(panel.gameObject, UIWidget.Pivot.Center);
        // add top button
		var button = ScreenUtils.addImageButton2Sprite(panel.gameObject, "help", "a1_help-bg", "a1_help-bg-selected", "a1_help-icon");
		button.sprite.depth = 1;
		button.sprite2.depth = 2;
        ScreenUtils.setPosition(button.gameObject, UIWidget.Pivot.TopLeft, new Vector3(_offsetX, _offsetY));
		button.button.addClickEvent(delegate {
            ScreenSupportItem.Instance.setContent("Clans", "support_clan");
            ScreenSupportItem.Instance.show(_sm);
		});
        
		// CanCreate takes priority over CanJoin. The join offer formats CreateLevel, and the
		// fallback formats JoinLevel.
		string str;
		if (clanManager.CanCreate) {
			str = FormatUtils.localizeFormat("create_clan_offer_format", FormatUtils.formatMoney(clanManager.CreatePrice));
		} else if (clanManager.CanJoin) {
			str = FormatUtils.localizeFormat("join_clan_offer_format", clanManager.CreateLevel);
		} else {
			str = FormatUtils.localizeFormat("other_clan_offer_format", clanManager.JoinLevel);
		}
		//-----------this is a title
		var label = ScreenUtils.addLabel(panel.gameObject, "item", style, str, UIWidget.Pivot.Center, _popupWidth, 2);
		label.transform.localPosition = new Vector3(0, _popupOffsetY, 0);
		
		
		// The delimiter matches the title label's width and sits just under its lower edge.
		var upDelimiter = ScreenUtils.addSlicedSprite(panel.gameObject, "a1_delimiter", "a1_delimiter", (int) label.localSize.x, _popupDelimeterWidth, UIWidget.Pivot.Center).gameObject;
		upDelimiter.transform.localPosition = new Vector3(0, _popupOffsetY - label.localSize.y / 2 - 3, -1);

		// The name input, price and create button exist only when CanCreate is true; otherwise the
		// screen shows only the offer text.
		if (clanManager.CanCreate) {
			nameInput = createInput(panel.gameObject, gSize);
            //---------this is a price
			var _subtitle = ScreenUtils.addLabel(panel.gameObject, "price", buttonStyle1, Localization.Get("clan_create_cost") + ":", UIWidget.Pivot.Bottom);
            
            var icon2 = ScreenUtils.addSprite(_subtitle.gameObject, "price", "a1_money-platinum", UIWidget.Pivot.Left).gameObject;
            ScreenUtils.addAnchor(icon2, _subtitle.gameObject, new Vector2(0.02f, 0), UIAnchor.Side.Right);
            
			label = ScreenUtils.addLabel(_subtitle.gameObject, "price", style, clanManager.CreatePrice.ToString(), UIWidget.Pivot.Left);
            ScreenUtils.addAnchor(label.gameObject, icon2, Vector2.zero, UIAnchor.Side.Right);
            
            // The price row is anchored above the input, with the icon and amount chained to its
            // right.
            ScreenUtils.addAnchor(_subtitle.gameObject, nameInput.gameObject, new Vector2(0, 1), UIAnchor.Side.Top);
			
			//-------create button
			var bCreate = ScreenUtils.addImageSlicedButton(panel.gameObject, "item", "a1_button-scale", "a1_button-scale-selected", _buttonWidth, _buttonHeight, buttonStyle, "create");
            ScreenUtils.addAnchor(bCreate.gameObject, nameInput.gameObject, new Vector2(0.16f, 0), UIAnchor.Side.Right);
            
            bCreate.button.addClickEvent(delegate {
                // Kept in a field so that createClan, run later from the confirmation dialog,
                // sends the name that was checked here.
                clanName = nameInput.value;
                // check if name contain only allowed symbols
				if (!Regex.IsMatch(clanName, "^[a-zA-Zа-яА-Я0-9]{1,19}$")) {
					ScreenMsgBox.showWrongClanNameDialog();
                    return;
				}

				UserState userState = UserState.Instance;
			    
				// check user doesn't have enough level to create
			    if (clanManager.CreateLevel > userState.Level) {
				    ScreenMsgBox.showLowLevelClanDialog(clanManager.CreateLevel);
					return;
			    }

				// check user doesn't have enough money to create
			    if (clanManager.CreatePrice > userState.MoneyReal) {
					ScreenMsgBox.showNotEnoughMoneyDialog();
					return;
			    }
			    
				// Creation starts only if the player confirms the dialog.
				ScreenMsgBox.showCreateClanDialog(clanName, () => createClan());
			});
		}
    }
	
	/// <summary>
	/// Locks the screen until clanCreateResponse arrives.
	/// </summary>
	private void createClan() {
		screenLock(ScreenManager.Instance);
		NetworkManagerAsync.instance.sendClanCreate(clanName);
	}

	/// <summary>
	/// A nonzero clanId means the clan was created and opens ScreenClan. A non-null message is
	/// shown as well, so one reply can do both.
	/// </summary>
	public void clanCreateResponse(int clanId, string errorMessage) {
		screenUnlock();
		if (clanId != 0) {
			ScreenClan.show();
		}
		if (errorMessage != null) {
			ScreenMsgBox.showOkDialog(errorMessage);
		}
	}

    /// <summary>
    /// Builds the name field, sized and placed according to screen size, and returns its UIInput so
    /// the entered value can be read.
    /// </summary>
    private UIInput createInput(GameObject _parent, GSize gSize) {
		int _inputWidth, _inputHeight, _inputOffsetY, _inputOffsetX;
		if (gSize == GSize.G480) {
			_inputWidth = ScaleUtils.scaledPosition(332);
			_inputHeight = ScaleUtils.scaledPosition(28);
			_inputOffsetY = -ScaleUtils.scaledPosition(122);
			_inputOffsetX = -ScaleUtils.scaledPosition(40);
		} else {
			_inputWidth = ScaleUtils.scaledPosition(565);
			_inputHeight = ScaleUtils.scaledPosition(38);
			_inputOffsetY = -ScaleUtils.scaledPosition(180);
			_inputOffsetX = -ScaleUtils.scaledPosition(60);
		}
        
        var input = ScreenUtils.addInput(_parent, null, Vector4.zero, Vector4.zero, 10, UIInput.InputType.Standard, UIInput.KeyboardType.Default, UIInput.Validation.None, "enter_clan_name", inputStyle, null);
        input.sprite.width = _inputWidth;
		input.sprite.height = _inputHeight;
		input.gameObject.transform.localPosition = new Vector3(_inputOffsetX, _inputOffsetY, 0);
		return input.input;
	}
}
