/*
 * Builds NGUI widget trees for the game's screens through static helpers. Each add* method creates
 * a child GameObject under a given parent, attaches and configures NGUI components, and returns
 * either the widget or a small holder (InputControl, TabControl, ProgressBarControl,
 * ImageButton*Control, ScrollView) that keeps references to the parts it made. Most compound
 * builders call down into a few base builders (addSprite, addSlicedSprite, addLabel, addAnchor,
 * addPanel), so their defaults for depth, pivot, prefab and atlas lookup apply everywhere. Sizes
 * come from the screen size captured at class load, from LocationSizeSetup's pixelSize and
 * atlases, from ScaleUtils and from ScreenManager's GSize. Prefabs, corner vectors and sound clips
 * are cached in shared state, so the first call pays the load cost.
 */
using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// All members are static, so every caller shares the cached prefabs, corners and screen size held
/// here.
/// </summary>
public class ScreenUtils
{
	public const bool BUTTON_PRESS_RESIZE = false;
	public static readonly Color DISABLE_COLOR = Color.grey;
	public const float DISABLE_ALPHA = .75f;

	/// <summary>
	/// Static initializers run once, when the class is first used, so both dimensions are
	/// snapshots. A later resolution or orientation change is not seen by any method here that
	/// reads screenWidth or screenHeight.
	/// </summary>
	private static int _screenW = Screen.width;
	private static int _screenH = Screen.height;

	/// <summary>
	/// Returns the width captured at class load, not the live Screen.width.
	/// </summary>
	public static int screenWidth 
	{
		get
		{
			return _screenW;
		}
	}
	
	public static int screenHeight 
	{
		get
		{
			return _screenH;
		}
	}
	
	/// <summary>
	/// Vector3.zero doubles as the "not yet computed" marker for this cache. If pixelSize is 0, the
	/// product stays zero and the getter recomputes on every read.
	/// </summary>
	private static Vector3 tLeft = Vector3.zero;
	/// <summary>
	/// Corner offset in scaled units: (-2, 5) on G480 and (-5, 10) on any other size, times
	/// pixelSize. With pixelSize 2 on G800 this gives (-10, 20, 0). It is computed on first read
	/// and then kept, so a later change of gSize or pixelSize is not reflected.
	/// </summary>
	public static Vector3 topLeft
	{
		get
		{
			if (tLeft == Vector3.zero)
			{
				if (ScreenManager.Instance.gSize == GSize.G480)
					tLeft = new Vector3(-2, 5)*LocationSizeSetup.Instance.pixelSize;
				else
					tLeft = new Vector3(-5, 10)*LocationSizeSetup.Instance.pixelSize;
			}

			return tLeft;
		}
	}

	private static Vector3 bRight = Vector3.zero;
	/// <summary>
	/// Mirror of topLeft with both signs flipped: (2, -5) on G480 and (5, -10) otherwise, times
	/// pixelSize. It follows the same zero-marker caching rule.
	/// </summary>
	public static Vector3 bottomRight
	{
		get 
		{
			if (bRight == Vector3.zero)
			{
				if (ScreenManager.Instance.gSize == GSize.G480)
					bRight = new Vector3(2, -5)*LocationSizeSetup.Instance.pixelSize;
				else
					bRight = new Vector3(5, -10)*LocationSizeSetup.Instance.pixelSize;
			}

			return bRight;
		}
	}	
	
	/// <summary>
	/// Creates an "icon" child under _parent, places it against container with a one-shot UIAnchor,
	/// then puts a count label on top of it. The label's depth 4 sits above the icon sprite's depth
	/// 3. Returns the icon object, which owns both the sprite and the label.
	/// </summary>
	public static GameObject addMessageIcon(GameObject _parent, GameObject container, Vector2 relOffset, UIAnchor.Side side, Style textStyle, string value)
	{
		GameObject iconGO = NGUITools.AddChild(_parent);
		iconGO.name = "icon";
		
		addSprite(iconGO, "item", "a1_message-icon", UIWidget.Pivot.Center, 3);
		addAnchor(iconGO, 
              container, 
              relOffset, 
              side);

		// The label is a child of the icon object. It needs its own anchor below because addLabel
		// resets its local position to zero.
		UILabel count = addLabel(iconGO, "count", textStyle, value, UIWidget.Pivot.Center, 4);

		GSize gSize = ScreenManager.Instance.gSize;
		Vector2 labelOffset = Vector2.zero;
		// On G800 the count is shifted by a relative offset of 0.09 on the y axis. Other sizes
		// keep it centred on the icon.
		if(gSize == GSize.G800)
		{
			labelOffset = new Vector2(0, 0.09f);
		}
		// runOnlyOnce false keeps this anchor active, so the count keeps following the icon if the
		// icon moves after creation.
		addAnchor(count.gameObject,
		          iconGO,
		          labelOffset,
		          UIAnchor.Side.Center,
		          false);

		return iconGO;
	}
	
	
	/// <summary>
	/// Wraps a texture that is already loaded. Unlike loadAndAddTexture, the material comes from
	/// the Resources root, and no pixel-perfect or resize step runs, so the widget keeps
	/// UITexture's default size.
	/// </summary>
	public static UITexture addTexture(GameObject _panel, string _name, Texture tex)
	{
		UITexture tex2D = addChild(_panel, _name).AddComponent<UITexture>();
		Material mat = Resources.Load<Material>("material");
		tex2D.material = mat;
		tex2D.mainTexture = tex;
		return tex2D;
	}
	
	/// <summary>
	/// Loads path+fileName into a new child named _name and scales it to cover the screen (see
	/// loadTexture). If the texture is missing, the child object still exists but null is returned.
	/// </summary>
	public static UITexture addTexture(GameObject _panel, string _name, string path, string fileName)
	{
		return loadTexture(addChild(_panel, _name), path, fileName);
	}

	/// <summary>
	/// Same as the previous overload, but sizes the texture by pixelSize instead of covering the
	/// screen. A missing texture also leaves an empty child and returns null.
	/// </summary>
	public static UITexture addTexturePixelSize(GameObject _panel, string _name, string path, string fileName)
	{
		return loadTexturePixelSize(addChild(_panel, _name), path, fileName);
	}
	
	private static GameObject addChild(GameObject _panel, string _name)
	{
		GameObject child = NGUITools.AddChild(_panel);
		child.name = _name;
		return child;
	}
	
	/// <summary>
	/// Adds a UITexture to _parent and scales it to cover the whole captured screen while keeping
	/// its aspect ratio. The larger of the two screen-to-texture ratios is used, so one side
	/// matches the screen and the other overflows. Example: a 640x480 texture on a 1280x720 screen
	/// gives ratios 2 and 1.5; 2 is taken, and the widget ends at 1280x960. Returns null when the
	/// texture can't be loaded.
	/// </summary>
	public static UITexture loadTexture(GameObject _parent, string path, string name)
	{
		UITexture tex2D = loadAndAddTexture(_parent, path, name);
		
		if (tex2D != null)
		{
			// MakePixelPerfect first sets the widget to the texture's native size, which the ratio
			// below is computed from.
			tex2D.MakePixelPerfect();
			
			float ratio = Mathf.Max((float)ScreenUtils.screenWidth/tex2D.width,
			                       (float)ScreenUtils.screenHeight/tex2D.height);
			
			tex2D.width  = Mathf.RoundToInt(tex2D.width*ratio);
			tex2D.height = Mathf.RoundToInt(tex2D.height*ratio);
		}
		
		return tex2D;
	}

	/// <summary>
	/// Scales the native texture size by LocationSizeSetup's pixelSize and rounds to whole units.
	/// With pixelSize 1.5, a 100x40 texture becomes 150x60.
	/// </summary>
	public static UITexture loadTexturePixelSize(GameObject _parent, string path, string name)
	{
		UITexture tex2D = loadAndAddTexture(_parent, path, name);
		
		if (tex2D != null)
		{
			tex2D.MakePixelPerfect();
			
			tex2D.width  = Mathf.RoundToInt(tex2D.width*LocationSizeSetup.Instance.pixelSize);
			tex2D.height = Mathf.RoundToInt(tex2D.height*LocationSizeSetup.Instance.pixelSize);
		}
		
		return tex2D;
	}
	
	/// <summary>
	/// Shared loader. path+name is a Resources path, and the material is loaded from the same
	/// folder under the fixed name "material". The UITexture is only added when the texture exists,
	/// so every caller has to check for null.
	/// </summary>
	private static UITexture loadAndAddTexture(GameObject _parent, string path, string name)
	{
		Texture tex = Resources.Load<Texture>(path+name);
		
		if (tex != null)
		{
			UITexture tex2D = _parent.AddComponent<UITexture>();
			Material mat = Resources.Load<Material>(path+"material");
			tex2D.material = mat;
			tex2D.mainTexture = tex;
			return tex2D;
		}
		
		return null;
	}
	
	/// <summary>
	/// Builds the Resources folder for icon textures, keyed by the value of gSize.getWidht(). The
	/// trailing slash lets a file name be appended directly, as loadTexture's path argument
	/// expects.
	/// </summary>
	public static string getTextureIconPath(GSize gSize)
	{
		return "Textures/icons/" + gSize.getWidht() + "/";
	}
	
	public static GameObject addTiledSprite(GameObject _panel, string _name, string _spriteName, UIWidget.Pivot _pivot)
	{
		return addTiledSprite (_panel, _name, _spriteName, _pivot, 0);
	}

	/// <summary>
	/// Makes a tiled strip as wide as the captured screen and as tall as the sprite's scaled atlas
	/// height. If no atlas holds _spriteName, the returned object has no UISprite at all, so
	/// callers can't assume the component exists.
	/// </summary>
	public static GameObject addTiledSprite(GameObject _panel, string _name, string _spriteName, UIWidget.Pivot _pivot, int depth)
	{
		GameObject go = NGUITools.AddChild(_panel);
		go.name = _name;

		// The atlas is chosen by sprite name, so the same name can resolve to different atlases
		// depending on LocationSizeSetup.
		UIAtlas uiatlas = LocationSizeSetup.Instance.getAtlas(_spriteName);

		if (uiatlas != null)
		{
			UISprite us = go.AddComponent<UISprite>();
			us.atlas = uiatlas;
			us.spriteName = _spriteName;
			us.pivot = _pivot;

			UISpriteData sprData = us.GetAtlasSprite();
			us.width  = screenWidth;
			// The height comes from the raw sprite data in the atlas, passed through
			// ScaleUtils.scaledPosition, not from the widget's current size.
			us.height = ScaleUtils.scaledPosition(sprData.height);
			us.depth = depth;
			us.type = UIBasicSprite.Type.Tiled;

			}

		// The object is placed at the parent's origin even when no sprite was added.
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	public static GameObject addBackgroundTiled(GameObject _panel, string _spriteName, UIWidget.Pivot _pivot)
	{
		return addBackgroundTiled(_panel, _spriteName, _pivot, 0);
	}

	/// <summary>
	/// Tiles the sprite over an area 10 units larger than the captured screen in each direction,
	/// placed at the panel origin according to _pivot. Returns null, with nothing created, when the
	/// atlas lookup fails.
	/// </summary>
	public static GameObject addBackgroundTiled(GameObject _panel, string _spriteName, UIWidget.Pivot _pivot, int _depth)
	{
		UIAtlas tmpl = LocationSizeSetup.Instance.getAtlas(_spriteName);
		if (tmpl!=null)
		{
			UISprite bg = NGUITools.AddWidget<UISprite>(_panel);
			bg.type = UIBasicSprite.Type.Tiled;
			bg.name = _spriteName;
			// The extra 10 units let the tiled area overlap the screen edges. With a Center pivot
			// that is 5 units past each side.
			bg.width = screenWidth+10;
			bg.height = screenHeight+10;
			bg.atlas = tmpl;
			bg.spriteName = _spriteName;
			bg.pivot = _pivot;
			bg.depth = _depth;
			bg.transform.localPosition = (Vector3)Vector2.zero;
			return bg.gameObject;
		}
		return null;
	}

	/// <summary>
	/// Builds a single-line text field. A sliced background sprite named "Input" carries the
	/// collider, the UIInput and an optional submit listener, with a localized label inside it. pos
	/// gives the absolute offsets for the top, left, bottom and right anchors, in that order; the
	/// right anchor is measured from the target's far side (relative 1). keyboardType and
	/// validation are accepted but not applied in this body.
	/// </summary>
	public static InputControl addInput(GameObject _parent,
	                            Transform target,
	                            Vector4 pos,
	                            int characterLimit,
	                            UIInput.InputType inputType,
	                            UIInput.KeyboardType keyboardType,
	                            UIInput.Validation validation,
	                            string text,
	                            Style inputStyle,
	                            InputScript.InputDelegate callback)
	{
		InputControl inputControl = new InputControl();

		// The sprite starts at 2x2. Its real size comes from the anchors set next, so with a null
		// target the field stays at this small size.
		UISprite usp = addSlicedSprite(_parent, "Input", "a1_chat-text-line", 2, 2, UIWidget.Pivot.Center);
		inputControl.gameObject = usp.gameObject;
		inputControl.sprite = usp;

		if (target != null)
		{
			// The four anchors are chained and then applied together by ResetAndUpdate, so the
			// sprite is resized before its border data and collider are used below.
			usp.anchor(usp.topAnchor, target, 0, pos.x)
				.anchor(usp.leftAnchor, target, 0, pos.y)
				.anchor(usp.bottomAnchor, target, 0, pos.z)
				.anchor(usp.rightAnchor, target, 1, pos.w)
				.ResetAndUpdate();
		}
		
		// The collider has to exist for the field to receive touches. AddWidgetCollider sizes it
		// to the widget as it is at this moment, after the anchoring above.
		NGUITools.AddWidgetCollider(usp.gameObject);
		UIInput input = usp.gameObject.AddComponent<UIInput>();
		input.characterLimit = characterLimit;
		// value is cleared so the label keeps the localized text set below as its starting
		// content.
		input.value = string.Empty;
		input.inputType = inputType;
		inputControl.input = input;

		// The label text is looked up through Localization, so text is a localization key, not the
		// string that is shown.
		UILabel ulb = addLabelLocalized(usp.gameObject, "label", inputStyle, text, UIWidget.Pivot.Left, 2);
		ulb.maxLineCount = 1;
		// Turning encoding off keeps typed square-bracket sequences from being read as colour or
		// formatting tags.
		ulb.supportEncoding = false;
		ulb.overflowMethod = UILabel.Overflow.ClampContent;
		inputControl.label = ulb;

		UISpriteData bgData = usp.GetAtlasSprite();
		// Stretches the label across the background, inset by the sprite's left and right border
		// widths from the atlas, so typed text stays off the frame.
		ulb.unified(usp.transform, new Vector4(0, bgData.borderLeft, 0, bgData.borderRight));

		input.label = ulb;
		input.activeTextColor = inputStyle.textColor;

		//Adding callback on editing finish
		if (callback != null)
		{
			InputScript is2 = usp.gameObject.AddComponent<InputScript>();
			is2.listener = callback;
			// EventDelegate binds by method name, so InputScript must keep a method called
			// OnSubmit. The callback is reached only through that component.
			input.onSubmit.Add (new EventDelegate(is2, "OnSubmit"));
		}

		return inputControl;
	}

	/// <summary>
	/// Same as the next overload, with no submit callback.
	/// </summary>
	public static InputControl addInput(GameObject _parent, Transform target, Vector4 pos, Vector4 rel, int characterLimit, UIInput.InputType inputType,
	                                    UIInput.KeyboardType keyboardType, UIInput.Validation validation, string text, Style inputStyle)
	{
		return addInput(_parent, target, pos, rel, characterLimit, inputType, keyboardType, validation, text, inputStyle, null);
	}

	/// <summary>
	/// Variant of addInput that positions the background through unified, using both absolute
	/// offsets pos and relative factors rel instead of per-edge anchor calls. The rest of the
	/// construction is the same as the first overload.
	/// </summary>
	public static InputControl addInput(GameObject _parent,
	                                    Transform target,
	                                    Vector4 pos,
	                                    Vector4 rel,
	                                    int characterLimit,
	                                    UIInput.InputType inputType,
	                                    UIInput.KeyboardType keyboardType,
	                                    UIInput.Validation validation,
	                                    string text,
	                                    Style inputStyle,
	                                    InputScript.InputDelegate callback)
	{
		InputControl inputControl = new InputControl();
		
		UISprite usp = addSlicedSprite(_parent, "Input", "a1_chat-text-line", 2, 2, UIWidget.Pivot.Center);
		inputControl.gameObject = usp.gameObject;
		inputControl.sprite = usp;

		if (target != null)
		{
			// With a null target nothing positions the field, and it stays 2x2 at the parent's
			// origin.
			usp.unified(target, pos, rel);
		}
		
		NGUITools.AddWidgetCollider(usp.gameObject);
		UIInput input = usp.gameObject.AddComponent<UIInput>();
		input.characterLimit = characterLimit;
		input.value = string.Empty;
		input.inputType = inputType;
		inputControl.input = input;
		
		UILabel ulb = addLabelLocalized(usp.gameObject, "label", inputStyle, text, UIWidget.Pivot.Left, 2);
		ulb.maxLineCount = 1;
		ulb.supportEncoding = false;
		ulb.overflowMethod = UILabel.Overflow.ClampContent;
		inputControl.label = ulb;
		
		UISpriteData bgData = usp.GetAtlasSprite();
		ulb.unified(usp.transform, new Vector4(0, bgData.borderLeft, 0, bgData.borderRight));
		
		input.label = ulb;
		input.activeTextColor = inputStyle.textColor;
		
		//Adding callback on editing finish
		if (callback != null)
		{
			InputScript is2 = usp.gameObject.AddComponent<InputScript>();
			is2.listener = callback;
			input.onSubmit.Add (new EventDelegate(is2, "OnSubmit"));
		}
		
		return inputControl;
	}

	//TOGGLEs

	public static TabControl addTab(GameObject _parent, 
	                        string name,
	                        int groupId, 
	                        string text, 
	                        bool localize, 
	                        Style style, 
	                        string spriteName,
	                        string spriteNameSelected,
	                        int w, 
	                        int h, 
	                        bool startsActive)
	{
		// Builds a toggle tab. groupId ties it to other toggles sharing the same group so only one
		// is on at a time. "sprite" is the idle look at depth 0, and "Highlight" is the selected
		// look at depth 1, which the toggle shows or hides through activeSprite. When w and h are
		// both above zero the sprites are sliced to that size; otherwise they keep their atlas
		// size.
		TabControl tabControl = new TabControl();

		GameObject go = NGUITools.AddChild(_parent);
		go.name = name;
		tabControl.gameObject = go;

		// The collider is added while the object has no widgets yet, so its size is set explicitly
		// at the end from the base sprite.
		NGUITools.AddWidgetCollider(go);
		BoxCollider collider = go.gameObject.GetComponent<BoxCollider>();

		UIToggle toggle = go.AddComponent<UIToggle>();
		toggle.group = groupId;
		toggle.startsActive = startsActive;
		tabControl.toggle = toggle;
		
		UISprite sc1;
		UISprite sc2;
		// A zero or negative w or h falls back to plain sprites at their native pixel size.
		if (w > 0 && h > 0)
		{
			sc1 = addSlicedSprite(go, "sprite", spriteName, w, h, UIWidget.Pivot.Center);
			sc2 = addSlicedSprite(go, "Highlight", spriteNameSelected, w, h, UIWidget.Pivot.Center, 1);
		}
		else
		{
			sc1 = addSprite(go, "sprite", spriteName, UIWidget.Pivot.Center);
			sc2 = addSprite(go, "Highlight", spriteNameSelected, UIWidget.Pivot.Center, 1);
		}

		tabControl.sprite = sc1;
		tabControl.activeSprite = sc2;
		// The toggle drives the highlight sprite, while tabControl keeps both sprites for callers
		// that restyle the tab.
		toggle.activeSprite = sc2;

		// A null text means no label, and tabControl.label stays unset. Otherwise localize decides
		// whether text is treated as a key or shown as given.
		if (text != null)
		{
			UILabel label;
			if (localize)
				label = addLabelLocalized(go, "label", style, text, UIWidget.Pivot.Center, 2);
			else
				label = addLabel(go, "label", style, text, UIWidget.Pivot.Center, 2);

			tabControl.label = label; 
		}

		// Depth is zero, so the collider covers exactly the base sprite's area regardless of the
		// label's length.
		collider.size = new Vector3(sc1.width, sc1.height, 0);

		return tabControl;
	}

	//ELEMENTS
	public static UISprite addSprite(GameObject _panel, string _name, string _spriteName)
	{
		return addSprite(_panel, _name, _spriteName, UIWidget.Pivot.Center, 0);
	}

	public static UISprite addSprite(GameObject _panel, string _name, string _spriteName, UIWidget.Pivot _pivot)
	{
		return addSprite(_panel, _name, _spriteName, _pivot, 0);
	}
	
	/// <summary>
	/// Instantiates the shared sprite prefab and configures its UISprite from whichever atlas
	/// LocationSizeSetup reports for the sprite name. The prefab is loaded from Resources once and
	/// cached in spritePrefab. When no atlas is found, the prefab's UISprite is returned
	/// unconfigured, with the prefab's own position and depth, rather than null.
	/// </summary>
	public static UISprite addSprite(GameObject _panel, string _name, string _spriteName, UIWidget.Pivot _pivot, int _depth)
	{
		if(spritePrefab == null)
		{
			spritePrefab = Resources.Load("Prefabs/sprite") as GameObject;
		}
		
		GameObject go = NGUITools.AddChild(_panel, spritePrefab);
		go.name = _name;

		UISprite us = go.GetComponent<UISprite>();
		UIAtlas uiatlas = LocationSizeSetup.Instance.getAtlas(_spriteName);

		if (uiatlas != null)
		{
			us.atlas = uiatlas;
			us.spriteName = _spriteName;
			us.pivot = _pivot;
			us.transform.localPosition = Vector3.zero;
			us.depth = _depth;
			// Resizes the widget to the sprite's native pixel size. Sliced callers override the
			// size afterwards.
			us.MakePixelPerfect();
		}

		return us;
	}

	public static UISprite addSlicedSprite(GameObject _panel, string _name, string _spriteName, int _width, int _height)
	{
		return addSlicedSprite(_panel, _name, _spriteName, _width, _height, UIWidget.Pivot.Center, 0);
	}

	public static UISprite addSlicedSprite(GameObject _panel, string _name, string _spriteName, int _width, int _height, UIWidget.Pivot _pivot)
	{
		return addSlicedSprite(_panel, _name, _spriteName, _width, _height, _pivot, 0);
	}

	/// <summary>
	/// Builds on addSprite, then switches to sliced so the borders stay fixed while the centre
	/// stretches to _width by _height. The _depth given here replaces the 0 that addSprite applied,
	/// and the second MakePixelPerfect runs after type and size are set.
	/// </summary>
	public static UISprite addSlicedSprite(GameObject _panel, string _name, string _spriteName, int _width, int _height, UIWidget.Pivot _pivot, int _depth)
	{
		UISprite usp = addSprite(_panel, _name, _spriteName, _pivot);
		usp.type = UIBasicSprite.Type.Sliced;
		usp.width = _width;
		usp.height = _height;
		usp.depth = _depth;
		usp.MakePixelPerfect();
		return usp;
	}

	/// <summary>
	/// Passes an empty label text. This still creates a label, because only null skips it.
	/// </summary>
	public static ProgressBarControl addProgressBar(GameObject _parent, string _spriteBackground, int _width, int _height, int depth,
	                                                string _spriteForeground, UIProgressBar.FillDirection direction, float value, Style style)
	{
		return addProgressBar(_parent, _spriteBackground, _width, _height, depth, _spriteForeground, direction, value, style, string.Empty);
	}

	/**
	 * Add progressbar
	 * <param name='_spriteBackground'>background Sprite name</param> 
	 * <param name='_spriteForeground'>foreground Sprite name</param> 
	 */
	public static ProgressBarControl addProgressBar(GameObject _parent, 
	                                                string _spriteBackground, 
	                                                int _width, 
	                                                int _height, 
	                                                int depth, 
	                                                string _spriteForeground, 
	                                                UIProgressBar.FillDirection direction, 
	                                                float value,
	                                                Style style,
	                                                string _labelText)
	{
		// The background sliced sprite, named "progressbar", holds the UISlider. The foreground is
		// its child, anchored inside it, and is the widget the slider resizes as value changes.
		// Depths are depth, depth+1 and depth+2 for background, foreground and label.
		ProgressBarControl control = new ProgressBarControl();

		UISprite usp = addSlicedSprite(_parent, 
		                   "progressbar", 
		                   _spriteBackground, 
		                   _width, 
		                   _height, 
		                   UIWidget.Pivot.Center);
		control.gameObject = usp.gameObject;
		control.background = usp.gameObject;
		control.backgroundSprite = usp;

		// The slider sits on the background object, so control.gameObject, control.background and
		// the slider all refer to the same object.
		UISlider slider = usp.gameObject.AddComponent<UISlider>();
		slider.value = value;
		control.slider = slider;

		UISprite fSprite = addSlicedSprite(usp.gameObject, 
		                                    "Foreground", 
		                                    _spriteForeground, 
		                                    2, 
		                                    2,
		                                    UIWidget.Pivot.Center);
		// Depths are reassigned here because both sprites were created at depth 0 by
		// addSlicedSprite.
		fSprite.depth = depth+1;
		usp.depth = depth;

		// All four anchor targets must point at the background before ResetAnchors. The Set calls
		// then overwrite each edge's relative and absolute values.
		fSprite.topAnchor.target = usp.transform;
		fSprite.bottomAnchor.target = usp.transform;
		fSprite.leftAnchor.target = usp.transform;
		fSprite.rightAnchor.target = usp.transform;

		// NGUI's border holds left, bottom, right, top in x, y, z, w. Example: a border of (6, 4,
		// 6, 4) puts the fill scaled(6) in from the left and right edges and scaled(4) in from the
		// bottom and top, so it stays inside the frame.
		Vector4 d = usp.border;
		fSprite.ResetAnchors();
		fSprite.leftAnchor.Set(0, ScaleUtils.scaledPosition(d.x));
		fSprite.rightAnchor.Set(1, -ScaleUtils.scaledPosition(d.z));
		fSprite.bottomAnchor.Set(0, ScaleUtils.scaledPosition(d.y));
		fSprite.topAnchor.Set(1, -ScaleUtils.scaledPosition(d.w));
		fSprite.UpdateAnchors();

		// Assigning both widgets and the direction lets UISlider size the foreground from value
		// along that direction.
		slider.backgroundWidget = usp;
		slider.foregroundWidget = fSprite;
		slider.fillDirection = direction;

		// A null label text skips the label. The 9-argument overload passes string.Empty, so it
		// always gets one.
		if (_labelText != null)
		{
			UILabel label = addLabel (usp.gameObject, "label", style, _labelText, UIWidget.Pivot.Center, fSprite.depth+1);
			control.label = label;
		}
		return control;
	}

	public static void addSound(GameObject button, string clipName)
	{
		addSound(button, clipName, false);
	}

	/// <summary>
	/// Attaches a click sound. With runOnce and sounds enabled, a new UICustomPlaySoundOnce is
	/// added on every call. In every other case a single UICustomPlaySound is reused or created,
	/// given the clip, and enabled only if sounds are on at this moment. Volume and pitch are fixed
	/// at 1.
	/// </summary>
	public static void addSound(GameObject button, string clipName, bool runOnce)
	{
			if(runOnce && Audio.isSoundsEnabled())
			{
				UICustomPlaySoundOnce uipso = button.AddComponent<UICustomPlaySoundOnce>();
				uipso.audioClip = loadSound(clipName);
			    uipso.volume = 1;
				uipso.pitch = 1;
			}
			else
			{
				// Reusing an existing component means a second call on the same button replaces
				// its clip instead of stacking sounds.
				UICustomPlaySound uips = button.GetComponent<UICustomPlaySound>();
				if (uips == null)
				{
					uips = button.AddComponent<UICustomPlaySound>();
				}
				uips.audioClip = loadSound(clipName);
				uips.volume = 1;
				uips.pitch = 1;
				// The enabled flag is a snapshot of Audio.isSoundsEnabled at creation time.
				// Toggling sound later does not update it from here.
				uips.enabled = Audio.isSoundsEnabled();
			}
	}

	/// <summary>
	/// Looks up the clip in AssetBundleCache under a key built from the bundle name, clip name and
	/// type. On a miss, the "AudioSys" bundle is opened, the clip loaded, stored through
	/// addIfAbsent with the value 300, and the bundle released. A clip that fails to load is not
	/// cached, so each later call reopens the bundle and returns null again.
	/// </summary>
	private static AudioClip loadSound(string clipName)
	{
		string key = AssetBundleCache.generateKey("AudioSys", clipName, typeof(AudioClip));
		AudioClip clip = (AudioClip)AssetBundleCache.Instance.getValue(key);
		if (clip == null)
		{
			AssetBundle bundle = AssetBundleManager.create("AudioSys");
			clip = (AudioClip)bundle.Load(clipName, typeof(AudioClip));
			if (clip != null)
			{
				AssetBundleCache.Instance.addIfAbsent(key, clip, 300);
			}
			// Unload(false) frees the bundle itself but keeps objects already loaded from it, so
			// the returned clip stays usable.
			bundle.Unload(false);
		}
		return clip;
	}

	// TOOLTIP
	public static UICustomTooltip creaetTooltip(GameObject _parent, Style _lStyle, string _spriteName, Vector4 offset, string _extraSprite = null)
	{
		// The label resizes freely to its text. The background is tied to the label through
		// unified with offset as padding, so it follows the label's size when text is set later.
		// The label starts empty at depth 5, over the background at depth 4.
		UICustomTooltip toolTip = NGUITools.AddChild<UICustomTooltip>(_parent);

		UILabel label = addLabel (toolTip.gameObject, "Label", _lStyle, string.Empty, UIWidget.Pivot.Center, 5);
		label.overflowMethod = UILabel.Overflow.ResizeFreely;

		UISprite bgSprite = addSlicedSprite(toolTip.gameObject, "Background", _spriteName, 2, 2, UIWidget.Pivot.Center, 4);
		bgSprite.unified(label.transform, offset);

		toolTip.background = bgSprite;
		// The background names are handed to UICustomTooltip as strings. extraBackgroundName is
		// assigned only when given, leaving the component's own value otherwise.
		toolTip.backgroundName = _spriteName;
		if (_extraSprite != null)
		{
			toolTip.extraBackgroundName = _extraSprite;
		}
		toolTip.text = label;

		return toolTip;
	}

	/// <summary>
	/// Builds a button whose main sprite is swapped by UIImageButton between _spriteName1 and
	/// _spriteName1Selected on hover and press, with an optional overlay Sprite2 above it at depth
	/// 2. _sprite2Diff is not applied in this body.
	/// </summary>
	public static ImageButton2Control addImageButton2Sprite(GameObject _panel,
	                                                        string _name,
	                                                        string _spriteName1,      
	                                                        string _spriteName1Selected,
	                                                        string _spriteName2,
	                                                        Vector3 _sprite2Diff)
	{
		ImageButton2Control ibtc = new ImageButton2Control();

		GameObject goTemp = NGUITools.AddChild(_panel);
		ibtc.gameObject = goTemp;

		goTemp.name = _name;
		
		UIImageButton ibtemp = goTemp.AddComponent<UIImageButton>();
		ibtc.imageButton = ibtemp;
		ibtemp.normalSprite = _spriteName1;
		ibtemp.hoverSprite = _spriteName1Selected;
		ibtemp.pressedSprite = _spriteName1Selected;

		addSound(goTemp, "button_click");
		
		GameObject goTemp2;

		// The main sprite is at depth 1 and is the UIImageButton's target, so it is the sprite
		// whose name changes with button state.
		UISprite us = addSprite(goTemp, "Sprite", _spriteName1, UIWidget.Pivot.Center, 1);
		goTemp2 = us.gameObject;
		goTemp2.transform.localPosition = Vector3.zero;
		ibtemp.target = us;
		ibtc.sprite = ibtemp.target;

		// Sprite2 is always created, with an empty name when _spriteName2 is null, so ibtc.sprite2
		// is never null. The null case only deactivates the object.
		us = addSprite(goTemp, "Sprite2", _spriteName2 == null? string.Empty: _spriteName2, UIWidget.Pivot.Center, 2);
		goTemp2 = us.gameObject; 
		ibtc.sprite2 = us;
		
		if (_spriteName2 == null)
		{
			NGUITools.SetActive(goTemp2, false);
		}

		// UISimpleButton and the collider come last. AddWidgetCollider sizes the box from the
		// child widgets present now, so sprites added later are not covered.
		UISimpleButton scroller = goTemp.gameObject.AddComponent<UISimpleButton>();
		ibtc.button = scroller;
		NGUITools.AddWidgetCollider(goTemp);

		ibtc.collider = goTemp.gameObject.GetComponent<BoxCollider>();
		
		return ibtc;
	}

	public static ImageButton2Control addImageButton2Sprite(GameObject _panel, string _name, string _spriteName1, string _spriteName1Selected, string _spriteName2)
	{
		return addImageButton2Sprite(_panel, _name, _spriteName1, _spriteName1Selected, _spriteName2, Vector3.zero);
	}

	/// <summary>
	/// Short form with a style but no text. It passes an empty string rather than null, so an
	/// empty, unlocalized label is still created at lineWidth 0.
	/// </summary>
	public static ImageButton2Control addImageButton2Sprite(GameObject _panel, string _name, string _spriteName1, string _spriteName1Selected,
	                                                        UIWidget.Pivot _pivot, string _spriteName2, Style style)
	{
		return addImageButton2Sprite(_panel, _name, _spriteName1, _spriteName1Selected, _pivot, _spriteName2, style, string.Empty, false,
		                             UIWidget.Pivot.Center, Vector3.zero, 0);
	}

	/// <summary>
	/// Same as the two-sprite button, plus a third sprite at depth 1, the same depth as the main
	/// sprite. When named, it gets a RotateByZ component and is placed at _sprite3Diff; when
	/// _spriteName3 is null it is created empty and deactivated. _sprite2Diff is not applied.
	/// </summary>
	public static ImageButton3Control addImageButton3Sprite(GameObject _panel,
	                                                        string _name,
	                                                        string _spriteName1,      
	                                                        string _spriteName1Selected,
	                                                        string _spriteName2,
	                                                        Vector3 _sprite2Diff,
	                                                        string _spriteName3,
	                                                        Vector3 _sprite3Diff)
	{
		ImageButton3Control ibtc = new ImageButton3Control();
		
		GameObject goTemp = NGUITools.AddChild(_panel);
		ibtc.gameObject = goTemp;

		goTemp.name = _name;
		
		UIImageButton ibtemp = goTemp.AddComponent<UIImageButton>();
		ibtc.imageButton = ibtemp;
		ibtemp.normalSprite = _spriteName1;
		ibtemp.hoverSprite = _spriteName1Selected;
		ibtemp.pressedSprite = _spriteName1Selected;

		addSound(goTemp, "button_click");

		GameObject goTemp2;

		UISprite us = addSprite(goTemp, "Sprite", _spriteName1, UIWidget.Pivot.Center, 1);
		goTemp2 = us.gameObject;
		goTemp2.transform.localPosition = Vector3.zero;
		ibtemp.target = us;
		ibtc.sprite = ibtemp.target;

		us = addSprite(goTemp, "Sprite2", _spriteName2 == null? string.Empty: _spriteName2, UIWidget.Pivot.Center, 2);
		goTemp2 = us.gameObject;
		ibtc.sprite2 = us;

		if (_spriteName2 == null)
		{
			NGUITools.SetActive(goTemp2, false);
		}

  	    us = addSprite(goTemp, "Sprite3",  _spriteName3 == null? string.Empty: _spriteName3, UIWidget.Pivot.Center, 1);
		goTemp2 = us.gameObject;
		ibtc.sprite3 = us;
		if (_spriteName3 == null)
		{
			NGUITools.SetActive(goTemp2, false);
		}
		else 
		{
			goTemp2.AddComponent<RotateByZ>();
			goTemp2.transform.localPosition = _sprite3Diff;
		}
		
		UISimpleButton scroller = goTemp.gameObject.AddComponent<UISimpleButton>();
		ibtc.button = scroller;
		NGUITools.AddWidgetCollider(goTemp);
		
		ibtc.collider = goTemp.gameObject.GetComponent<BoxCollider>();
		
		return ibtc;
	}

	/// <summary>
	/// Forwards with lineWidth 0, so the label resizes freely.
	/// </summary>
	public static ImageButton2Control addImageButton2Sprite(GameObject _panel, 
	                                                        string _name, 
	                                                        string _spriteName1, 
	                                                        string _spriteName1Selected, 
	                                                        UIWidget.Pivot _pivot, 
	                                                        string _spriteName2, 
	                                                        Style style, 
	                                                        string _text, 
	                                                        bool _localize,
	                                                        UIWidget.Pivot _labPivot, Vector3 _labelPos)
	{
		return addImageButton2Sprite(_panel, _name, _spriteName1, _spriteName1Selected, _pivot, _spriteName2, style, _text, _localize, _labPivot, _labelPos, 0);
	}

	public static ImageButton2Control addImageButton2Sprite(GameObject _panel, 
	                                                        string _name, 
	                                                        string _spriteName1, 
	                                                        string _spriteName1Selected, 
	                                                        UIWidget.Pivot _pivot, 
	                                                        string _spriteName2, 
	                                                        Style style, 
	                                                        string _text, 
	                                                        bool _localize,
	                                                        UIWidget.Pivot _labPivot, 
	                                                        Vector3 _labelPos, 
	                                                        int lineWidth)
	{
		return addImageButton2Sprite(_panel, _name, _spriteName1, _spriteName1Selected, _pivot, _spriteName2, style, _text, _localize, _labPivot, _labelPos, lineWidth, false);
	}

	/// <summary>
	/// No overlay and no label: sprite2 name, style and text are all null, so the text branch is
	/// skipped.
	/// </summary>
	public static ImageButton2Control addImageButton2Sprite(GameObject _panel, string _name, 
	                                                        string _spriteName1, 
	                                                        string _spriteName1Selected, UIWidget.Pivot _pivot)
	{
		return addImageButton2Sprite(_panel, 
		                             _name, 
		                             _spriteName1, 
		                             _spriteName1Selected, 
		                             _pivot, 
		                             null, 
		                             null, 
		                             null, 
		                             false, 
		                             UIWidget.Pivot.Center, 
		                             Vector3.zero, 
		                             0);
	}

	/// <summary>
	/// Like the previous short form, but can mirror the background (see the full overload).
	/// </summary>
	public static ImageButton2Control addImageButton2Sprite(GameObject _panel, 
	                                                        string _name,
	                                                        string _spriteName1,      
	                                                        string _spriteName1Selected, 
	                                                        UIWidget.Pivot _pivot, 
	                                                        bool _rotateBackground)
	{
		return addImageButton2Sprite(_panel, _name, _spriteName1, _spriteName1Selected, _pivot, null, null, null, false, 
		                             UIWidget.Pivot.Center, Vector3.zero, 0, _rotateBackground);
	}

	/// <summary>
	/// Full builder that the other two-sprite overloads reach. The main sprite gets _pivot. With
	/// _rotateBackground, the pivot is first swapped to its horizontal opposite and the sprite is
	/// then rotated about Y, so the mirrored image extends to the same side of the button origin. A
	/// label is added when _text is non-null. The collider is added last and resized to the bounds
	/// of all child widgets, label included.
	/// </summary>
	public static ImageButton2Control addImageButton2Sprite(GameObject _panel, 
	                                                        string _name, 
	                                                        string _spriteName1, 
	                                                        string _spriteName1Selected, 
	                                                        UIWidget.Pivot _pivot, 
	                                                        string _spriteName2, 
	                                                        Style style, 
	                                                        string _text, 
	                                                        bool _localize,
	                                                        UIWidget.Pivot _labPivot, 
	                                                        Vector3 _labelPos, 
	                                                        int lineWidth,
	                                                        bool _rotateBackground)
	{
		ImageButton2Control ibtc = new ImageButton2Control();
		
		GameObject goTemp = NGUITools.AddChild(_panel);
		ibtc.gameObject = goTemp;

		goTemp.name = _name;
		
		UIImageButton ibtemp = goTemp.AddComponent<UIImageButton>();
		ibtemp.normalSprite = _spriteName1;
		ibtemp.hoverSprite = _spriteName1Selected;
		ibtemp.pressedSprite = _spriteName1Selected;

		addSound(goTemp, "button_click");

		GameObject goTemp2;
		// Example: TopLeft becomes TopRight before the sprite is made. The swapped value is also
		// what the label placement below compares against.
		if (_rotateBackground)
			_pivot = getOppositePivot(_pivot);
		UISprite us = addSprite(goTemp, "Sprite", _spriteName1, _pivot, 1);
		goTemp2 = us.gameObject;
		if (_rotateBackground)
		  	goTemp2.transform.localRotation = new Quaternion(0, 180, 0, 0);
		goTemp2.transform.localPosition = Vector3.zero;
		ibtemp.target = us;
		ibtc.sprite = ibtemp.target;

		us = addSprite(goTemp, "Sprite2", _spriteName2 == null? string.Empty: _spriteName2, UIWidget.Pivot.Center, 2);
		goTemp2 = us.gameObject; 
		ibtc.sprite2 = us;
		
		if (_spriteName2 == null)
		{
			NGUITools.SetActive(goTemp2, false);
		}


		if (_text != null)
		{
			UILabel label;
			// The label sits at depth 2, level with Sprite2. A lineWidth of 0 makes it resize
			// freely.
			if (_localize)
				label = addLabelLocalized(goTemp, "label", style, _text, _labPivot, lineWidth, 0, 2);
			else
				label = addLabel(goTemp, "label", style, _text, _labPivot, lineWidth, 0, 2);


			// With a non-Center pivot, the label is centred on the main sprite by a one-shot
			// UIAnchor and _labelPos is ignored. With Center, it is placed at _labelPos in the
			// button's local space.
			if (_pivot != UIWidget.Pivot.Center)
			{
				if (_pivot != UIWidget.Pivot.Center)
				{
					addAnchor(label.gameObject, ibtemp.target.gameObject, new Vector2(0, 0), UIAnchor.Side.Center);
				}
			}
			else
			{
				label.transform.localPosition = _labelPos;
			}
			ibtc.label = label;

		}

		UISimpleButton scroller = goTemp.gameObject.AddComponent<UISimpleButton>();
		ibtc.button = scroller;
		NGUITools.AddWidgetCollider(goTemp);

		ibtc.collider = goTemp.GetComponent<BoxCollider>();
		// Only the size is replaced with the relative bounds of all child widgets. The collider's
		// centre keeps the value AddWidgetCollider set.
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(goTemp.transform);
		ibtc.collider.size = new Vector3(bounds.size.x, bounds.size.y, 0);

		return ibtc;
	}

	//=======
	//Buttons
	//=======

	public static ImageButtonControl addImageSlicedButton(GameObject _panel, 
	                                                      string _name, 
	                                                      string _spriteName1, 
	                                                      string _spriteName1Selected, 
	                                                      int _width, 
	                                                      int _height)
	{
		return addImageSlicedButton (_panel, _name, _spriteName1, _spriteName1Selected, _width, _height, false);
	}

	/// <summary>
	/// Base sliced button. The sliced sprite itself carries UIButton, the click sound, the collider
	/// and UISimpleButton. Every colour state is white, so hover and press show only as the sprite
	/// swap to _spriteName1Selected.
	/// </summary>
	public static ImageButtonControl addImageSlicedButton(GameObject _panel, 
	                                                      string _name, 
	                                                      string _spriteName1, 
	                                                      string _spriteName1Selected, 
	                                                      int _width, 
	                                                      int _height,
	                                                      bool actionScale)
	{
		ImageButtonControl ibc = new ImageButtonControl();
		
		UISprite us = addSlicedSprite(_panel, _name, _spriteName1, _width, _height, UIWidget.Pivot.Center);
		ibc.gameObject = us.gameObject;
		
		// UIButton is added to the sprite's own object, so it targets that sprite for both the
		// colour and sprite swaps.
		UIButton ibtemp = us.gameObject.AddComponent<UIButton>();
		
		us.spriteName = _spriteName1;
		
		ibtemp.state = UIButtonColor.State.Normal;
		ibtemp.normalSprite = _spriteName1;
		ibtemp.hoverSprite = _spriteName1Selected;
		ibtemp.pressedSprite = _spriteName1Selected;
		
		ibtemp.defaultColor = Color.white;
		ibtemp.disabledColor = Color.white;
		ibtemp.pressed = Color.white;
		ibtemp.hover = Color.white;
		ibtemp.enabled = true;
		ibtemp.ResetDefaultColor();

		ibc.uiImageButton = ibtemp;

		addSound(us.gameObject, "button_click");

		ibc.uisprite = us;
		// The collider is added after the sprite is sized to _width by _height, so it matches that
		// area.
		NGUITools.AddWidgetCollider(us.gameObject);
		ibc.collider = us.gameObject.GetComponent<BoxCollider>();
		UISimpleButton scroller = us.gameObject.AddComponent<UISimpleButton>();
		ibc.button = scroller;
		
		return ibc;
	}

	/// <summary>
	/// Defaults fullIcon to true, which treats _text as a localization key.
	/// </summary>
	public static ImageButtonControl addImageSlicedButton(GameObject _panel, 
	                                                      string _name, 
	                                                      string _spriteName1, 
	                                                      string _spriteName1Selected, 
	                                                      int _width, 
	                                                      int _height,
	                                                      Style style, 
	                                                      string _text)
	{
		return addImageSlicedButton(_panel, _name, _spriteName1, _spriteName1Selected, _width, _height, style, _text, true);
	}

	/// <summary>
	/// Adds a centred label stretched over the whole button through unified with zero offsets.
	/// fullIcon true looks up _text through Localization; false shows it as given.
	/// </summary>
	public static ImageButtonControl addImageSlicedButton(GameObject _panel, 
	                                                      string _name, 
	                                                      string _spriteName1, 
	                                                      string _spriteName1Selected, 
	                                                      int _width, 
	                                                      int _height,
	                                                      Style style, 
	                                                      string _text,
	                                                      bool fullIcon)
	{
		ImageButtonControl ibc = addImageSlicedButton(_panel, _name, _spriteName1, _spriteName1Selected, _width, _height);

		GameObject goTemp = ibc.gameObject;
		if (_text != null)
		{
			UILabel label = fullIcon ? 
							addLabelLocalized(goTemp, "label", style, _text, UIWidget.Pivot.Center) :
							addLabel(goTemp, "label", style, _text, UIWidget.Pivot.Center);

			label.unified(ibc.gameObject.transform, Vector4.zero);

			ibc.label = label;
		}

		return ibc;
	}


	/// <summary>
	/// Always localizes text. The label keeps its pivot and is placed at labelPos in the button's
	/// local space rather than anchored.
	/// </summary>
	public static ImageButtonControl addImageSlicedButton(GameObject gameObject, 
	                                                      string name, 
	                                                      string background, 
	                                                      string backgroundHover, 
	                                                      int sizeX, 
	                                                      int sizeY,
	                                                      Style textStyle, 
	                                                      string text,
	                                                      UIWidget.Pivot pivot,
	                                                      Vector3 labelPos)
	{
		ImageButtonControl ibc = addImageSlicedButton(gameObject, name, background, backgroundHover, sizeX, sizeY);
		
		GameObject goTemp = ibc.gameObject;
		if (text != null)
		{
			UILabel label = addLabelLocalized(goTemp, "label", textStyle, text, pivot);
			
			label.transform.localPosition = labelPos;

			ibc.label = label;
		}
		
		return ibc;
	}

	/// <summary>
	/// localize selects key lookup or literal text. The label is placed at offset in the button's
	/// local space.
	/// </summary>
	public static ImageButtonControl addImageSlicedButton(GameObject _panel, 
	  													  string _name, 
	                                                      string _spriteName1, 
	                                                      string _spriteName1Selected, 
	                                                      int _width, 
	                                                      int _height,
	                                                      Style style, 
	                                                      string _text,
	                                                      bool localize,
	                                                      UIWidget.Pivot _pivot,
	                                                      Vector3 offset)
	{
		ImageButtonControl ibc = addImageSlicedButton(_panel, _name, _spriteName1, _spriteName1Selected, _width, _height);
		
		GameObject goTemp = ibc.gameObject;
		if (_text != null)
		{
			UILabel label = localize ? 
							addLabelLocalized(goTemp, "label", style, _text, _pivot) :
							addLabel(goTemp, "label", style, _text, _pivot);
			
			label.transform.localPosition = offset;
			
			ibc.label = label;
		}
		
		return ibc;
	}


	/// <summary>
	/// Always localizes. width sets the label's line width, with ResizeHeight overflow so it wraps
	/// and grows downward, and depth 1.
	/// </summary>
	public static ImageButtonControl addImageSlicedButton(GameObject _panel, 
	                                                      string _name, 
	                                                      string _spriteName1, 
	                                                      string _spriteName1Selected, 
	                                                      int _width, 
	                                                      int _height,
	                                                      Style style, 
	                                                      string _text,
	                                                      int width,
	                                                      UIWidget.Pivot _pivot,
	                                                      Vector3 offset)
	{
		ImageButtonControl ibc = addImageSlicedButton(_panel, _name, _spriteName1, _spriteName1Selected, _width, _height);
		
		GameObject goTemp = ibc.gameObject;
		if (_text != null)
		{
			UILabel label = addLabelLocalized(goTemp, "label", style, _text, _pivot, width, 0, 1);
			
			label.transform.localPosition = offset;
			
			ibc.label = label;
		}
		
		return ibc;
	}

	/// <summary>
	/// backgroundActive is forwarded as the base builder's actionScale argument, and center true
	/// selects the localized label. Label depth is 2, placed at labelPos.
	/// </summary>
	public static ImageButtonControl addImageSlicedButton(GameObject gameObject, 
	                                                      string name, 
	                                                      string background, 
	                                                      string backgroundHover, 
	                                                      int sizeX, 
	                                                      int sizeY,
	                                                      Style textStyle, 
	                                                      string text,
	                                                      bool center,
	                                                      UIWidget.Pivot labelPivot,
	                                                      Vector3 labelPos,
	                                                      bool backgroundActive)
	{
		ImageButtonControl ibc = addImageSlicedButton(gameObject, name, background, backgroundHover, sizeX, sizeY, backgroundActive);
		
		GameObject goTemp = ibc.gameObject;
		if (text != null)
		{
			UILabel label = center? 
							addLabelLocalized(goTemp, "label", textStyle, text, labelPivot, 2) : 
							addLabel(goTemp, "label", textStyle, text, labelPivot, 2);
			
			label.transform.localPosition = labelPos;
			
			ibc.label = label;
		}
		
		return ibc;
	}

	/// <summary>
	/// Most general text form. A width above 0 wraps the label at that width and grows its height.
	/// Label depth is 2.
	/// </summary>
	public static ImageButtonControl addImageSlicedButton(GameObject _panel, 
	                                                      string _name, 
	                                                      string _spriteName1, 
	                                                      string _spriteName1Selected, 
	                                                      int _width, 
	                                                      int _height,
	                                                      Style style, 
	                                                      string _text,
	                                                      bool localize,
	                                                      int width,
	                                                      UIWidget.Pivot _pivot,
	                                                      Vector3 offset,
	                                                      bool actionScale)
	{
		ImageButtonControl ibc = addImageSlicedButton(_panel, _name, _spriteName1, _spriteName1Selected, _width, _height, actionScale);
		
		GameObject goTemp = ibc.gameObject;
		if (_text != null)
		{
			UILabel label = localize ? 
				addLabelLocalized(goTemp, "label", style, _text, _pivot, width, 0, 2) : 
					addLabel(goTemp, "label", style, _text, _pivot, width, 0, 2);
			
			label.transform.localPosition = offset;
			
			ibc.label = label;
		}
		
		return ibc;
	}

	/// <summary>
	/// Like the previous form, but always localized and without actionScale.
	/// </summary>
	public static ImageButtonControl addImageSlicedButton(GameObject _panel, 
	                                                      string _name, 
	                                                      string _spriteName1, 
	                                                      string _spriteName1Selected, 
	                                                      int _width, 
	                                                      int _height,
	                                                      Style style, 
	                                                      string _text,
	                                                      UIWidget.Pivot _pivot,
	                                                      int _lineWidth,
	                                                      Vector3 offset)
	{
		ImageButtonControl ibc = addImageSlicedButton(_panel, _name, _spriteName1, _spriteName1Selected, _width, _height);
		
		GameObject goTemp = ibc.gameObject;
		if (_text != null)
		{
			UILabel label = addLabelLocalized(goTemp, "label", style, _text, _pivot, _lineWidth, 0, 2);
			
			label.transform.localPosition = offset;
			
			ibc.label = label;
		}
		
		return ibc;
	}

	/// <summary>
	/// Places the label at the button's origin.
	/// </summary>
	public static ImageButtonControl addImageSlicedButton(GameObject _panel, string _name, string _spriteName1, string _spriteName1Selected,
	                                                      int _width, int _height, Style style, string _text, UIWidget.Pivot _pivot)
	{
		return addImageSlicedButton(_panel, _name, _spriteName1, _spriteName1Selected, _width, _height, style, _text, _pivot, Vector3.zero);
	}

	/// <summary>
	/// Label at the origin, wrapped at _lineWidth.
	/// </summary>
	public static ImageButtonControl addImageSlicedButton(GameObject _panel, string _name, string _spriteName1, string _spriteName1Selected,
	                                                      int _width, int _height, Style style, string _text, UIWidget.Pivot _pivot, int _lineWidth)
	{
		return addImageSlicedButton(_panel, _name, _spriteName1, _spriteName1Selected, _width, _height, style, _text, _pivot, _lineWidth, Vector3.zero);
	}

	/// <summary>
	/// Label at the origin; localize chooses key lookup.
	/// </summary>
	public static ImageButtonControl addImageSlicedButton(GameObject _panel, string _name, string _spriteName1, string _spriteName1Selected,
	                                                      int _width, int _height, Style style, string _text, bool localize, UIWidget.Pivot _pivot)
	{
		return addImageSlicedButton(_panel, _name, _spriteName1, _spriteName1Selected, _width, _height, style, _text, localize, _pivot, Vector3.zero);
	}

	/// <summary>
	/// With the default offset the label sits at the button origin, and actionScale is false.
	/// </summary>
	public static ImageButtonControl addImageSlicedButton(GameObject _panel, string _name, string _spriteName1, string _spriteName1Selected,
	                                                      int _width, int _height, Style style, string _text, bool localize, int width,
	                                                      UIWidget.Pivot _pivot = UIWidget.Pivot.Center, Vector3 offset = default(Vector3))
	{
		return addImageSlicedButton(_panel, _name, _spriteName1, _spriteName1Selected, _width, _height, style, _text, localize, width, _pivot, offset, false);
	}

	//BACKGROUND
	public static UISprite addBackgroundFilled(GameObject _panel, string _name, string _spriteName, UIWidget.Pivot _pivot)
	{
		return addBackgroundFilled(_panel, _name, _spriteName, _pivot, 0);
	}

	/// <summary>
	/// Stretches a Filled sprite to the captured screen size at local z 1, named _name. Returns
	/// null and creates nothing when no atlas is found.
	/// </summary>
	public static UISprite addBackgroundFilled(GameObject _panel, string _name, string _spriteName, UIWidget.Pivot _pivot, int _depth)
	{
		UIAtlas uiatlas = LocationSizeSetup.Instance.getAtlas(_spriteName);
		
		if (uiatlas != null)
		{
			UISprite bg = NGUITools.AddWidget<UISprite>(_panel);
			bg.type = UIBasicSprite.Type.Filled;
			bg.width = screenWidth;
			bg.height = screenHeight;
			bg.atlas = uiatlas;
			bg.spriteName = _spriteName;
			bg.pivot = _pivot;
			bg.transform.localPosition = new Vector3(0, 0, 1);
			bg.name = _name;
			bg.depth = _depth;
			
			return bg;
		}
		
		return null;
	}

	//SCROLLVIEW
	
	/**
	 * Adds scrolleable panel
	 */
	public static ScrollView addScrollView(GameObject left,
	                                    Transform leftAlign, 
	                                    Vector4 leftOffset,
	                                    int depth,
	                                    int gridWidth,
	                                    int gridHeight,
	                                    int columns,
	                                    UIGrid.Arrangement arrangement,
	                                    UIScrollView.Movement movement,
	                                    string atlasName,
	                                    string handleName,
	                                    UIProgressBar.FillDirection fillDirection,
	                                    UIAnchor.Side side)
	{
		// Uses (1, 0, 0, 1) as unified's relative factors for the four edges.
		return addScrollView (left, leftAlign, leftOffset, new Vector4(1, 0, 0, 1), depth, gridWidth, gridHeight, columns, arrangement, movement, atlasName, handleName, fillDirection, side);
	}

	public static ScrollView addScrollView(GameObject gameObject, Transform anchor, Vector4 offset, int cellWidth, int cellHeight, int maximumColumns,
	                                       UIGrid.Arrangement alignment, UIScrollView.Movement movement, string background, string handler,
	                                       UIProgressBar.FillDirection direction, UIAnchor.Side anchorSide)
	{
		// Fixes panel depth at 1.
		return addScrollView(gameObject, anchor, offset, 1, cellWidth, cellHeight, maximumColumns, alignment, movement, background, handler, direction, anchorSide);
	}

	public static ScrollView addScrollView(GameObject _parent, Transform target, Vector4 anchorValues, Vector4 rel, int depth, int cellW, int cellH,
	                                       int maxPerLine, UIGrid.Arrangement arrangement, UIScrollView.Movement movement)
	{
		// Null sprite names skip the scroll bar block.
		return addScrollView(_parent, target, anchorValues, rel, depth, cellW, cellH, maxPerLine, arrangement, movement, null, null,
		                     UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
	}

	public static ScrollView addScrollView(GameObject _parent, Transform target, Vector4 anchorValues)
	{
		// Defaults to depth 1, one column, downward layout.
		return addScrollView(_parent, target, anchorValues, 1, 1, UITable.Direction.Down);
	}

	public static ScrollView addScrollView(GameObject _parent, Transform target, Vector4 anchorValues, int depth, int columns, UITable.Direction direction)
	{
		// Adds a vertical right-side bar built from the default bar sprites.
		return addScrollView(_parent, target, anchorValues, depth, columns, direction, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler",
		                     UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);
	}

	/// <summary>
	/// Builds a clipped UIPanel holding a UIScrollViewExt and a UIGrid for the content, placed over
	/// target by unified and then detached from it. An optional vertical scroll bar lives in a
	/// separate sibling panel. Items go under scrollView.grid, which lays them out in cells of
	/// cellW by cellH, with maxPerLine per line in the given arrangement. The bar fields stay unset
	/// when either bar sprite name is null.
	/// </summary>
	public static ScrollView addScrollView(GameObject _parent,
	                                       Transform target, 
	                                       Vector4 anchorValues,
	                                       Vector4 rel,
	                                       int depth,
	                                       int cellW,
	                                       int cellH,
	                                       int maxPerLine,
	                                       UIGrid.Arrangement arrangement,
	                                       UIScrollView.Movement movement,
	                                       string scrollBgSprite,
	                                       string scrollFgSprite,
	                                       UIProgressBar.FillDirection direction,
	                                       UIAnchor.Side side)
	{
		ScrollView scrollView = new ScrollView ();

		UIPanel usp = ScreenUtils.addPanel(_parent, "Scroll View", 0);
		usp.depth = depth;
		scrollView.panel = usp;
		
		// Soft clipping with zero softness gives a hard cut at the panel edge.
		usp.clipping = UIDrawCall.Clipping.SoftClip;
		usp.clipSoftness = Vector2.zero;
		
		UIScrollViewExt uiScrollView = usp.gameObject.AddComponent<UIScrollViewExt>();
		uiScrollView.momentumAmount = 100f;
		uiScrollView.scrollWheelFactor = .5f;
		scrollView.scrollView = uiScrollView;
		
		// With disableDragIfFits, the view can't be dragged when its content already fits inside
		// the clip region.
		uiScrollView.disableDragIfFits = true;
		uiScrollView.movement = movement; 
		uiScrollView.dragEffect = UIScrollView.DragEffect.Momentum;
		
		UIGrid uiGrid = NGUITools.AddChild<UIGrid>(usp.gameObject);
		uiGrid.keepWithinPanel = true;
		uiGrid.maxPerLine = maxPerLine;
		uiGrid.arrangement = arrangement;
		uiGrid.cellWidth = cellW;
		uiGrid.cellHeight = cellH;
		scrollView.grid = uiGrid;

		// unified must run before finalClipRegion is read below, since the bar height and vertical
		// position are taken from it.
		usp.unified(target, anchorValues, rel);
		UIRect.AnchorPoint top = usp.topAnchor;
		UIRect.AnchorPoint left = usp.leftAnchor;
		UIRect.AnchorPoint bottom = usp.bottomAnchor;
		UIRect.AnchorPoint right = usp.rightAnchor;

		// Clearing every anchor target leaves the panel where unified put it; after this it does
		// not follow target.
		right.target = null;
		top.target = left.target = bottom.target = null;

		// UIDragScrollView is added to target itself, so target needs a collider for drags on it
		// to register.
		UIDragScrollView uiDragScrollView = target.gameObject.AddComponent<UIDragScrollView>();
		scrollView.dragView = uiDragScrollView;

		if (scrollBgSprite != null && scrollFgSprite != null)
		{
			UIPanel barpanel = addPanel(_parent, "Scroll Bar", 0);
			barpanel.depth = depth;

			UIScrollBar uiScrollBar = barpanel.gameObject.AddComponent<UIScrollBar>();
			uiScrollBar.name = "Scroll Bar";
			scrollView.scrollBar = uiScrollBar;
			uiScrollBar.fillDirection = direction;
			
			// Bar sprites start 2 units wide and as tall as the panel's final clip height.
			// MakePixelPerfect is applied after creation.
			UISprite barbg = ScreenUtils.addSlicedSprite(uiScrollBar.gameObject, 
			                                             "Background", 
			                                             scrollBgSprite, 
			                                             2, 
			                                             (int) usp.finalClipRegion.w, 
			                                             UIWidget.Pivot.Center);
			barbg.MakePixelPerfect();
			UISprite barfg = ScreenUtils.addSlicedSprite(uiScrollBar.gameObject,
		                                                "Foreground", 
		                                                scrollFgSprite, 
		                                                2, 
		                                                (int) usp.finalClipRegion.w, 
		                                                UIWidget.Pivot.Center);
			barfg.MakePixelPerfect();

			uiScrollBar.foregroundWidget = barfg;
			uiScrollBar.backgroundWidget = barbg;
			// The bar is registered as the vertical bar whatever movement was chosen.
			uiScrollView.verticalScrollBar = uiScrollBar;
		
			// Each bar sprite gets its own collider so the bar can be dragged or tapped.
			NGUITools.AddWidgetCollider(barfg.gameObject);
			NGUITools.AddWidgetCollider(barbg.gameObject);

			GSize gSize = ScreenManager.Instance.gSize;

			// Puts the bar panel at the screen edge, inset by a scaled 7 on G480 or a scaled 15
			// otherwise. It goes on the left when side is Left and on the right for any other
			// side. Example: an 800-wide G800 screen with scaledPosition(15) = 15 gives 400 - 15 =
			// 385, or -385 for Left. Vertically it is centred on the clip region's y.
			int barPosition;
			int sign = (side == UIAnchor.Side.Left)? -1: 1;
			if(gSize == GSize.G480)
			{
				barPosition = sign*(ScreenUtils.screenWidth/2) - sign*ScaleUtils.scaledPosition(7);
			}
			else
			{
				barPosition = sign*(ScreenUtils.screenWidth/2) - sign*ScaleUtils.scaledPosition(15);
			}
			barpanel.transform.localPosition = new Vector3(barPosition, usp.finalClipRegion.y);
		}

		return scrollView;
	}

	/// <summary>
	/// Same construction as the grid variant, but the content container is a UITable with the given
	/// columns and direction, and unified receives only absolute offsets. Items go under
	/// scrollView.table.
	/// </summary>
	public static ScrollView addScrollView(GameObject _parent, 
	                                       Transform target, 
	                                       Vector4 anchorValues,
	                                       int depth,
	                                       int columns,
	                                       UITable.Direction direction,
	                                       UIScrollView.Movement movement,
	                                       string scrollBgSprite,
	                                       string scrollFgSprite,
	                                       UIProgressBar.FillDirection fillDirection,
	                                       UIAnchor.Side side)
	{
		ScrollView scrollView = new ScrollView ();
		
		UIPanel usp = ScreenUtils.addPanel(_parent, "Scroll View", 0);
		usp.depth = depth;
		scrollView.panel = usp;
		
		usp.clipping = UIDrawCall.Clipping.SoftClip;
		usp.clipSoftness = Vector2.zero;
		
		UIScrollViewExt uiScrollView = usp.gameObject.AddComponent<UIScrollViewExt>();
		uiScrollView.momentumAmount = 100f;
		uiScrollView.scrollWheelFactor = .5f;
		scrollView.scrollView = uiScrollView;
		
		uiScrollView.disableDragIfFits = true;
		uiScrollView.movement = movement; 
		uiScrollView.dragEffect = UIScrollView.DragEffect.Momentum;
		
		UITable uiTable = NGUITools.AddChild<UITable>(usp.gameObject);
		uiTable.transform.localPosition = new Vector3(-1200, -1000);
		uiTable.keepWithinPanel = true;
		uiTable.direction = direction;
		uiTable.columns = columns;
		scrollView.table = uiTable;
		
		// The anchors are applied here and then cleared just below, as in the grid variant.
		usp.unified(target, anchorValues);
		UIRect.AnchorPoint top = usp.topAnchor;
		UIRect.AnchorPoint left = usp.leftAnchor;
		UIRect.AnchorPoint bottom = usp.bottomAnchor;
		UIRect.AnchorPoint right = usp.rightAnchor;
		
		right.target = null;
		top.target = left.target = bottom.target = null;
		
		UIDragScrollView uiDragScrollView = target.gameObject.AddComponent<UIDragScrollView>();
		scrollView.dragView = uiDragScrollView;
		
		if (scrollBgSprite != null && scrollFgSprite != null)
		{
			UIPanel barpanel = addPanel(_parent, "Scroll Bar", 0);
			barpanel.depth = depth;
			
			UIScrollBar uiScrollBar = barpanel.gameObject.AddComponent<UIScrollBar>();
			uiScrollBar.name = "Scroll Bar";
			scrollView.scrollBar = uiScrollBar;
			uiScrollBar.fillDirection = fillDirection;
			
			UISprite barbg = ScreenUtils.addSlicedSprite(uiScrollBar.gameObject, 
			                                             "Background", 
			                                             scrollBgSprite, 
			                                             2, 
			                                             (int) usp.finalClipRegion.w, 
			                                             UIWidget.Pivot.Center);
			barbg.MakePixelPerfect();
			UISprite barfg = ScreenUtils.addSlicedSprite(uiScrollBar.gameObject,
			                                             "Foreground", 
			                                             scrollFgSprite, 
			                                             2, 
			                                             (int) usp.finalClipRegion.w, 
			                                             UIWidget.Pivot.Center);
			barfg.MakePixelPerfect();
			
			uiScrollBar.foregroundWidget = barfg;
			uiScrollBar.backgroundWidget = barbg;
			uiScrollView.verticalScrollBar = uiScrollBar;
			
			NGUITools.AddWidgetCollider(barfg.gameObject);
			NGUITools.AddWidgetCollider(barbg.gameObject);
			
			GSize gSize = ScreenManager.Instance.gSize;

			int barPosition;
			int sign = (side == UIAnchor.Side.Left)? -1: 1;
			if(gSize == GSize.G480)
			{
				barPosition = sign*(ScreenUtils.screenWidth/2) - sign*ScaleUtils.scaledPosition(7);
			}
			else
			{
				barPosition = sign*(ScreenUtils.screenWidth/2) - sign*ScaleUtils.scaledPosition(15);
			}
			barpanel.transform.localPosition = new Vector3(barPosition, usp.finalClipRegion.y);
		}
		
		return scrollView;
	}

	//MONEY LABEL
	public static GameObject addMoney(GameObject _parent, 
	                                  Style style, 
	                                  int moneyReal, 
	                                  int moneyGame)
	{   
		// Defaults to label depth 1 and the left-to-right row layout.
		return addMoney(_parent, style, moneyReal, moneyGame, 1, true);
	}

	public static UIAnchor addAnchor(GameObject parent, GameObject container)
	{
		// Anchors to the container's top-left with no offset and runs once.
		return addAnchor(parent, container, Vector2.zero, UIAnchor.Side.TopLeft, true);
	}

	public static UIAnchor addAnchor(GameObject parent, GameObject container, Vector2 relativeOffset)
	{
		// Anchors to the container's centre, shifted by relativeOffset.
		return addAnchor(parent, container, relativeOffset, UIAnchor.Side.Center, true);
	}

	/// <summary>
	/// Returns nothing, unlike the other overloads. It forwards with runOnlyOnce true.
	/// </summary>
	public static void addAnchor(GameObject parent, 
	                             GameObject container, 
	                             Vector2 relativeOffset,
	                             UIAnchor.Side side)
	{
		addAnchor(parent, container, relativeOffset, side, true);
	}

	/// <summary>
	/// Adds a UIAnchor to parent that places it against container. relativeOffset is a fraction of
	/// the container's size, applied from the point chosen by side. Anchor() is called at once, so
	/// the position takes effect during this call rather than on the next update.
	/// </summary>
	public static UIAnchor addAnchor(GameObject parent, 
	                             GameObject container, 
	                             Vector2 relativeOffset,
	                             UIAnchor.Side side,
	                             bool runOnlyOnce)
	{
		UIAnchor uiAnchor = parent.AddComponent<UIAnchor>();
		uiAnchor.container = container;
		uiAnchor.relativeOffset = relativeOffset;
		uiAnchor.side = side;
		uiAnchor.runOnlyOnce = runOnlyOnce;
		uiAnchor.Anchor();
		return uiAnchor;
	}

	public static UIAnchor addAnchorWithPixelOffset(GameObject parent, 
	                             GameObject container, 
	                             Vector2 pixelOffset,
	                             UIAnchor.Side side)
	{
		return addAnchorWithPixelOffset(parent, container, pixelOffset, side, true);
	}
	
	/// <summary>
	/// Same as addAnchor, but the offset is in absolute units instead of a fraction of the
	/// container size.
	/// </summary>
	public static UIAnchor addAnchorWithPixelOffset(GameObject parent, 
	                             GameObject container, 
	                             Vector2 pixelOffset,
	                             UIAnchor.Side side,
	                             bool runOnlyOnce)
	{
		UIAnchor uiAnchor = parent.AddComponent<UIAnchor>();
		uiAnchor.container = container;
		uiAnchor.pixelOffset = pixelOffset;
		uiAnchor.side = side;
		uiAnchor.runOnlyOnce = runOnlyOnce;
		uiAnchor.Anchor ();
		return uiAnchor;
	}

	/// <summary>
	/// Builds a row (modeLeft true) or a column of denomination entries inside a "money-item"
	/// object. Platinum comes from moneyReal; gold, silver and bronze come from moneyGame, split by
	/// FormatUtils.convertMoney. Each present denomination adds an icon and a count label to its
	/// right. Any amount of zero or less is skipped, and with all four skipped an empty container
	/// is returned.
	/// </summary>
	public static GameObject addMoney(GameObject _parent, 
	                                  Style style, 
	                                  int moneyReal, 
	                                  int moneyGame, 
	                                  int ldepth, 
	                                  bool modeLeft)
	{
		UIAnchor.Side sideD; 
		UIWidget.Pivot pivot;
		Vector2 sideOffset;
		// Row mode: icons pivot Left, and each icon anchors to the right side of the previous
		// label, 0.38 of that label's width further on. Column mode: icons pivot Top and hang from
		// the bottom of the previous icon with no offset.
		if (modeLeft)
		{
			pivot = UIWidget.Pivot.Left;
			sideD = UIAnchor.Side.Right;
			sideOffset = new Vector2(0.38f, 0);
		}
		else
		{
			pivot = UIWidget.Pivot.Top;
			sideD = UIAnchor.Side.Bottom;
			sideOffset = new Vector2(0f, 0);
		}

		int plat = moneyReal;
		
		int gold; 
		int silver; 
		int bronze; 
		FormatUtils.convertMoney(moneyGame, out gold, out silver, out bronze);
		
		GameObject goTemp = NGUITools.AddChild(_parent);
		goTemp.name = "money-item";

		GameObject go = null;
		UILabel lab = null;
		GameObject cont = null;

		// The first entry created has no predecessor. Its icon is not anchored and stays at the
		// container's origin, where addSprite placed it.
		if (plat>0)
		{
			go = addSprite(goTemp, "platinum", "a1_money-platinum", pivot, 1).gameObject;
			lab = addLabel(goTemp, "platinum", style, plat.ToString(), UIWidget.Pivot.Left, ldepth);
			// The count always sits to the right of its own icon, 0.2 of the icon's width away, in
			// both modes.
			addAnchor(lab.gameObject, 
			          go, 
			          new Vector2(0.2f, 0), 
			          UIAnchor.Side.Right);
			// cont remembers what the next icon attaches to: the label in row mode, the icon in
			// column mode.
			cont = (modeLeft)? lab.gameObject: go;
		}

		if (gold>0)
		{
			go = addSprite(goTemp, "a1_gold", "a1_money-gold", pivot, 1).gameObject;
			// lab is non-null exactly when an earlier denomination was added, which is also when
			// cont has been set.
			if (lab!=null)
			{
				addAnchor(go, 
				          cont, 
				          sideOffset, 
				          sideD);
			}
			lab = addLabel(goTemp, "a1_gold", style, gold.ToString(), UIWidget.Pivot.Left, ldepth);
			addAnchor(lab.gameObject, 
			          go, 
			          new Vector2(0.2f, 0), 
			          UIAnchor.Side.Right);
			cont = (modeLeft)? lab.gameObject: go;
		}

		if (silver>0)
		{
			go = addSprite(goTemp, "a1_silver", "a1_money-silver", pivot, 1).gameObject;
			if (lab!=null)
			{
				addAnchor(go, 
				          cont, 
				          sideOffset, 
				          sideD);
			}
			lab = addLabel(goTemp, "a1_silver", style, silver.ToString(), UIWidget.Pivot.Left, ldepth);
			addAnchor(lab.gameObject, 
			          go, 
			          new Vector2(0.2f, 0), 
			          UIAnchor.Side.Right);
			cont = (modeLeft)? lab.gameObject: go;
		}

		if (bronze>0)
		{
			// Bronze is last, so cont is not updated after this entry.
			go = addSprite(goTemp, "a1_bronze", "a1_money-bronze", pivot, 1).gameObject;
			if (lab!=null)
			{
				addAnchor(go, 
				          cont, 
				          sideOffset, 
				          sideD);
			}
			lab = addLabel(goTemp, "a1_bronze", style, bronze.ToString(), UIWidget.Pivot.Left, ldepth);
			addAnchor(lab.gameObject, 
			          go, 
			          new Vector2(0.2f, 0), 
			          UIAnchor.Side.Right);
		}
		
		return goTemp;
	}

	public static UIPanel addPanel(GameObject _panel, string _name)
	{
		return addPanel(_panel, _name, 0);
	}

	/// <summary>
	/// Creates a child UIPanel at the parent's origin. The parameter z sets the panel's draw depth,
	/// not a position.
	/// </summary>
	public static UIPanel addPanel(GameObject _panel, string _name, int z)
	{
		UIPanel go = NGUITools.AddChild<UIPanel>(_panel);
		go.name = _name;
		go.transform.localPosition = Vector3.zero;
		go.depth = z;
		return go;
	}

	public static UILabel addLabel(GameObject _panel, string _name, Style style, string _text)
	{
		// Centre pivot, no wrap width, no line limit, depth 1.
		return addLabel(_panel, _name, style, _text, UIWidget.Pivot.Center, 0, 0, 1);
	}

	public static UILabel addLabel(GameObject gameObject, string name, Style textStyle, string text, UIWidget.Pivot pivot)
	{
		return addLabel(gameObject, name, textStyle, text, pivot, 0, 0, 1);
	}

	public static UILabel addLabel(GameObject _panel, string _name, Style style, string _text, UIWidget.Pivot _pivot, int lineWidth, int depth)
	{
		return addLabel(_panel, _name, style, _text, _pivot, lineWidth, 0, depth);
	}
	
	public static UILabel addLabel(GameObject _panel, string _name, Style style, string _text, UIWidget.Pivot _pivot, int depth)
	{
		return addLabel(_panel, _name, style, _text, _pivot, 0, 0, depth);
	}

	/// <summary>
	/// Uses ResizeHeight overflow, which only applies when lineWidth is above 0. A lineCount of 0
	/// leaves the line count unlimited.
	/// </summary>
	public static UILabel addLabel(GameObject _panel, string _name, Style style, string _text, UIWidget.Pivot _pivot, int lineWidth, int lineCount, int depth)
	{
		return addLabel(_panel, _name, style, _text, _pivot, lineWidth, lineCount, UILabel.Overflow.ResizeHeight, depth);
	}

	/// <summary>
	/// Both prefabs are loaded from Resources on first use and reused by every later call.
	/// </summary>
	private static GameObject labelPrefab;
	private static GameObject spritePrefab;

	/// <summary>
	/// Instantiates the label prefab and applies the style; a bitmap font takes precedence over the
	/// dynamic font. Text containing a colour tag gets the tint handling below. A lineWidth above 0
	/// fixes the width and applies overflow; 0 or below ignores overflow and lets the label resize
	/// freely. The label is placed at the parent's origin.
	/// </summary>
	public static UILabel addLabel(GameObject _panel, string _name, Style style, string _text, UIWidget.Pivot _pivot, int lineWidth, int lineCount, UILabel.Overflow overflow, int depth)
	{
		if(labelPrefab == null)
		{
			labelPrefab = Resources.Load("Prefabs/label") as GameObject;
		}
		
		GameObject go = NGUITools.AddChild(_panel, labelPrefab);

		go.name = _name;
		UILabel uiLabel = go.GetComponent<UILabel>();
		// Adds one unit of horizontal spacing between characters for every label built here.
		uiLabel.spacingX = 1;
		
		if (style.bitmapFont != null)
		{
			uiLabel.bitmapFont = style.bitmapFont;
		}
		else
		{
			uiLabel.trueTypeFont = style.font;
		}
		
		uiLabel.fontSize = style.fontSize;
		uiLabel.color = style.textColor;
		uiLabel.effectStyle = style.effect;
		uiLabel.effectColor = style.effectColor;

		// r matches a square-bracketed run of three or six hex digits, the form of an NGUI colour
		// tag.
		bool hasColor = _text != null && r.IsMatch(_text);
		if (hasColor)
		{
			// With an embedded tag, the tint is set to white and the style colour is prepended as
			// its own tag. Untagged text before the first tag still shows the style colour, while
			// tagged parts use their own colours.
			uiLabel.color = new Color(1, 1, 1);

			uiLabel.text = "[" + NGUIText.EncodeColor(style.textColor) + "]" + _text;

		}
		else
		{
			uiLabel.text = _text;
		}
		
		uiLabel.pivot = _pivot;
		// maxLineCount 0 leaves the line count unlimited.
		uiLabel.maxLineCount = lineCount;

		if (lineWidth>0)
		{
			uiLabel.width = lineWidth;
			uiLabel.overflowMethod = overflow;
		}
		else
		{
			uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		}
		
		uiLabel.depth = depth;
		uiLabel.transform.localPosition = Vector3.zero;

		return uiLabel;
	}

	public static UILabel addLabelLocalized(GameObject _panel, string _name, Style style, string _text, UIWidget.Pivot _pivot)
	{
		// Label depth defaults to 1.
		return addLabelLocalized(_panel, _name, style, _text, _pivot, 1);
	}
	
	public static UILabel addLabelLocalized(GameObject _panel, string _name, Style style, string _text, UIWidget.Pivot _pivot, int depth)
	{
		return addLabelLocalized(_panel, _name, style, _text, _pivot, 0, 0, depth);
	}

	public static UILabel addLabelLocalized(GameObject _panel, string _name, Style style, string _text, UIWidget.Pivot _pivot, int lineWidth, int depth)
	{
		return addLabelLocalized(_panel, _name, style, _text, _pivot, lineWidth, 0, depth);
	}

	/// <summary>
	/// Compiled once and shared by every addLabel call.
	/// </summary>
	private static Regex r = new Regex("\\[(?:[0-9a-fA-F]{3}){1,2}\\]");
	
	/// <summary>
	/// The label is built with null text, so the colour-tag check in addLabel never runs. The text
	/// is then replaced by Localization.Get(_text), which means the white-tint handling is not
	/// applied to localized strings.
	/// </summary>
	public static UILabel addLabelLocalized(GameObject _panel, string _name, Style style, string _text, UIWidget.Pivot _pivot, int lineWidth, int lineCount, int depth)
	{
		UILabel uiLabel = addLabel(_panel, _name, style, null, _pivot, lineWidth, lineCount, depth);
		uiLabel.text = Localization.Get(_text);

		return uiLabel;
	}

	//Position
	public static void setPosition(GameObject _go, UIWidget.Pivot _pivot)
	{
		// Places the object at the screen point for _pivot; see getPivotPoint for the frame used.
		_go.transform.localPosition = getPivotPoint(_pivot);
	}

	public static void setPosition(GameObject _go, UIWidget.Pivot _pivot, Vector3 _position)
	{
		// _position is added on top of the pivot point, so it is an offset in the same frame.
		_go.transform.localPosition = getPivotPoint(_pivot) + _position;
	}

	public static Vector3 getPosition(UIWidget.Pivot _pivot)
	{
		return getPivotPoint(_pivot);
	}

	public static Vector3 getPosition(UIWidget.Pivot _pivot, Vector3 _position)
	{
		return getPivotPoint(_pivot) + _position;
	}

	/// <summary>
	/// Maps a pivot to a point in a frame whose origin is the top centre of the captured screen,
	/// with y growing upward. Top gives (0,0), Bottom (0,-h) and Left (-w/2,-h/2); Center or any
	/// unlisted pivot falls to (0,-h/2). Halving uses integer division, so a 1281-wide screen gives
	/// ±640. Example: on 800x480, BottomRight gives (400,-480,0).
	/// </summary>
	public static Vector3 getPivotPoint(UIWidget.Pivot _pivot)
	{
		if(_pivot == UIWidget.Pivot.Top)
		{
			return new Vector3(0, 0, 0);
		}
		else if(_pivot == UIWidget.Pivot.TopLeft)
		{
			return new Vector3(-screenWidth / 2, 0, 0);
		}
		else if(_pivot == UIWidget.Pivot.TopRight)
		{
			return new Vector3(screenWidth / 2, 0, 0);
		}
		else if(_pivot == UIWidget.Pivot.Bottom)
		{
			return new Vector3(0,-screenHeight, 0);
		}
		else if(_pivot == UIWidget.Pivot.BottomLeft)
		{
			return new Vector3(-screenWidth / 2,-screenHeight, 0);
		}
		else if(_pivot == UIWidget.Pivot.BottomRight)
		{
			return new Vector3(screenWidth / 2,-screenHeight, 0);
		}
		else if(_pivot == UIWidget.Pivot.Left)
		{
			return new Vector3(-screenWidth / 2,-screenHeight / 2, 0);
		}
		else if(_pivot == UIWidget.Pivot.Right)
		{
			return new Vector3(screenWidth / 2,-screenHeight / 2, 0);
		}

		return new Vector3(0,-screenHeight / 2, 0);
	}

	/// <summary>
	/// Returns the offset from a box's pivot point to its centre for a box sized _localScale.
	/// Example: TopLeft with scale (100,40) gives (50,-20,0). Center and unlisted pivots return
	/// (0,-h/2) based on the screen height rather than a zero offset.
	/// </summary>
	private static Vector3 getCenterByPivotScale(UIWidget.Pivot _pivot, Vector3 _localScale)
	{
		if(_pivot == UIWidget.Pivot.Top)
		{
			return new Vector3(_localScale.x, -_localScale.y / 2, 0);
		}
		else if(_pivot == UIWidget.Pivot.TopLeft)
		{
			return new Vector3(_localScale.x / 2, -_localScale.y / 2, 0);
		}
		else if(_pivot == UIWidget.Pivot.TopRight)
		{
			return new Vector3(-_localScale.x / 2, -_localScale.y / 2, 0);
		}
		else if(_pivot == UIWidget.Pivot.Bottom)
		{
			return new Vector3(0, _localScale.y / 2,0);
		}
		else if(_pivot == UIWidget.Pivot.BottomLeft)
		{
			return new Vector3(_localScale.x /2, _localScale.y / 2, 0);
		}
		else if(_pivot == UIWidget.Pivot.BottomRight)
		{
			return new Vector3(-_localScale.x / 2,_localScale.y / 2, 0);
		}
		else if(_pivot == UIWidget.Pivot.Left)
		{
			return new Vector3(_localScale.x / 2,0, 0);
		}
		else if(_pivot == UIWidget.Pivot.Right)
		{
			return new Vector3( -_localScale.x / 2,0, 0);
		}
		
		return new Vector3(0,-screenHeight / 2, 0);
	}

	/// <summary>
	/// Mirrors a pivot left to right: left and right variants swap, Top and Bottom map to
	/// themselves, and Center or anything unlisted gives Center.
	/// </summary>
	public static UIWidget.Pivot getOppositePivot(UIWidget.Pivot _pivot)
	{
		if(_pivot == UIWidget.Pivot.Top)
		{
			return UIWidget.Pivot.Top;
		}
		else if(_pivot == UIWidget.Pivot.TopLeft)
		{
			return UIWidget.Pivot.TopRight;
		}
		else if(_pivot == UIWidget.Pivot.TopRight)
		{
			return UIWidget.Pivot.TopLeft;
		}
		else if(_pivot == UIWidget.Pivot.Bottom)
		{
			return UIWidget.Pivot.Bottom;
		}
		else if(_pivot == UIWidget.Pivot.BottomLeft)
		{
			return UIWidget.Pivot.BottomRight;
		}
		else if(_pivot == UIWidget.Pivot.BottomRight)
		{
			return UIWidget.Pivot.BottomLeft;
		}
		else if(_pivot == UIWidget.Pivot.Left)
		{
			return UIWidget.Pivot.Right;
		}
		else if(_pivot == UIWidget.Pivot.Right)
		{
			return UIWidget.Pivot.Left;
		}
		
		return UIWidget.Pivot.Center;
	}

	/// <summary>
	/// Returns Screen Aspect ratio
	/// </summary>
	public static float screenAspectRatio()
	{
		// Rounds the ratio to two decimals. Example: 1280x720 gives 1.7777…, times 100 is 177.77…,
		// which rounds to 178 and returns 1.78.
		return Mathf.Round( (float) screenWidth / screenHeight * 100) / 100f;
	}

	/**
	 * Add sprite
	 */ 
	public static UISprite BAddSprite(ImageButtonControl ibc, string spriteName, UIWidget.Pivot pivot, Vector3 positon)
	{
		// Adds an overlay sprite named "sprite2" to the button and moves it to positon, after
		// addSprite had placed it at the origin.
		UISprite us = addSprite(ibc.gameObject, "sprite2", spriteName, pivot);
		us.transform.localPosition = positon;
		return us;
	}

	public static UILabel BAddLabel(ImageButtonControl ibc, Style style, string text, UIWidget.Pivot pivot, Vector3 positon, UILabel.Overflow overflowMethod = UILabel.Overflow.ResizeFreely)
	{
		// Unlocalized label at depth 1. Because lineWidth is 0, addLabel chose ResizeFreely; the
		// overflowMethod set next replaces that.
		UILabel label = addLabel(ibc.gameObject, "label", style, text, pivot);
		label.transform.localPosition = positon;
		label.overflowMethod = overflowMethod;
		return label;
	}

	/// <summary>
	/// Default label style settings
	/// </summary>
	public static Style getStyle()
	{
		// Font size is 14 on G480 and 18 on other sizes, and also 18 when no ScreenManager
		// instance exists. Font, colour string, outline effect, black effect colour and the
		// one-unit effect distance are the same in every case.
		Style defaultStyle;
		if(ScreenManager.Instance != null)
		{
			if(ScreenManager.Instance.gSize == GSize.G480)
			{
				defaultStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
			}
			else
			{
				defaultStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
			}
		}
		else
		{
			defaultStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, new Vector2(1, 1));
		}
		return defaultStyle;
	}
}
