/*
 * Bundles the text settings a label needs: either a dynamic Font or a bitmap UIFont, a size, a
 * text color parsed from a hex string, an outline or shadow effect with its color and offset, and
 * character spacing. Each constructor sets one of the two font fields and leaves the other null.
 * The two shorter constructors keep the field defaults for the effect, effect color, offset and
 * spacing. StyleFactory hands out one cached instance per key, so changing a property through any
 * setter changes it for every caller holding that instance.
 */
using UnityEngine;

public class Style 
{
    private Font _font;
    private UIFont _bitmapFont;
    private int _fontSize;

    /// <summary>
    /// Default is white, but all three constructors overwrite it with the parsed hex color.
    /// </summary>
    private Color mTextColor = Color.white;

    private UILabel.Effect mEffectStyle;
    /// <summary>
    /// Black and a one-unit offset are what the two three-argument constructors leave in place.
    /// </summary>
    private Color mEffectColor = Color.black;
    private Vector2 mEffectDistance = Vector2.one;
    
    private Vector2 mSpacing = Vector2.zero;
    
	public Style (Font font, int fontSize, string textColor, UILabel.Effect effect, Color effectColor, Vector2 effectDistance, Vector2 spacing)
	{
        this.font = font;
        this.fontSize = fontSize;
        // NGUIText.ParseColor reads the hex digits starting at index 0 of the string.
        this.textColor = NGUIText.ParseColor(textColor, 0);
        this.effect = effect;
        this.effectColor = effectColor;
        this.effectDistance = effectDistance;
        this.spacing = spacing;
	}
	
	public Style (Font font, int fontSize, string textColor)
    {
        this.font = font;
        this.fontSize = fontSize;
        this.textColor = NGUIText.ParseColor(textColor, 0);
	}
	
	/// <summary>
	/// Only bitmapFont is set here; font stays null.
	/// </summary>
	public Style(UIFont font, int fontSize, string textColor)
	{
        bitmapFont = font;
        this.fontSize = fontSize;
        this.textColor = NGUIText.ParseColor(textColor, 0);
	}

    public Font font
    {
        get
        {
            return _font;
        }

        set
        {
            if (_font != value)
            {
                _font = value;
            }
        }
    }

    public UIFont bitmapFont
    {
        get
        {
            return _bitmapFont;
        }

        set
        {
            if (_bitmapFont != value)
            {
                _bitmapFont = value;
            }
        }
    }

    public int fontSize
    {
        get
        {
            return _fontSize;
        }

        set
        {
            if (_fontSize != value)
            {
                _fontSize = value;
            }
        }
    }

    public Color textColor
    {
        get
        {
            return mTextColor;
        }

        set
        {
            if (mTextColor != value)
            {
                mTextColor = value;
            }
        }
    }

    public UILabel.Effect effect
    {
        get
        {
            return mEffectStyle;
        }

        set
        {
            if (mEffectStyle != value)
            {
                mEffectStyle = value;
            }
        }
    }

    public Color effectColor
    {
        get
        {
            return mEffectColor;
        }

        set
        {
            if (mEffectColor != value)
            {
                mEffectColor = value;
            }
        }
    }

    public Vector2 effectDistance
    {
        get
        {
            return mEffectDistance;
        }

        set
        {
            if (mEffectDistance != value)
            {
                mEffectDistance = value;
            }
        }
    }

    public Vector2 spacing
    {
        get
        {
            return mSpacing;
        }

        set
        {
			// Unlike the other setters this assigns without comparing first, which stores the same
			// value either way.
			mSpacing=value;
        }
    }
}
