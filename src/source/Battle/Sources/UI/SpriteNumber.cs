/*
 * Draws a number as a row of atlas sprites inside an NGUI widget. The configured sprite name must
 * end in one of the known suffixes. Stripping that suffix gives a prefix, and each character of
 * the formatted value is looked up as prefix plus its own suffix. Setters mark the widget changed
 * and clear the caches that depend on them. OnFill lazily rebuilds the prefix, the
 * character-to-sprite map, the number string and the sprite list, then Fill lays out, scales,
 * aligns and crops one quad per sprite.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Battle.UI
{

public class SpriteNumber : UIWidget
{
    public enum ValueMode
    {
        kInt,
        kFloat,
    }

    public enum Alignment
    {
        kAutomatic,
        kLeft,
        kCenter,
        kRight,
        kJustified,
    }

    public enum Overflow
    {
        kShrink,
        kClamp,
        kResize,
    }

    [SerializeField] private UIAtlas atlas_;
    [SerializeField] private string sprite_name_ = string.Empty;
    /// <summary>
    /// When true, each character advances by its own sprite width. When false, every character
    /// takes fixed_width_ and a narrower sprite is centered in its slot.
    /// </summary>
    [SerializeField] private bool propotional_;
    [SerializeField] private float scale_ = 1.0f;
    [SerializeField] private float fixed_width_;
    [SerializeField] private Alignment alignment_;
    [SerializeField] private float spacing_ = 0.0f;
    /// <summary>
    /// kShrink lowers the scale to fit the widget and kResize grows the widget to fit. kClamp
    /// changes neither and also trims the UVs of cropped sprites.
    /// </summary>
    [SerializeField] private Overflow overflow_ = Overflow.kResize;
    [SerializeField] private ValueMode value_mode_;
    [SerializeField] private int int_value_;
    [SerializeField] private float float_value_;
    [SerializeField] private string value_format_ = string.Empty;

    /// <summary>
    /// The atlas sprite name with its suffix removed; null means it has not been computed yet.
    /// </summary>
    private string number_sprite_name_;
    /// <summary>
    /// Maps each drawable character to its sprite. Characters whose sprite is missing from the
    /// atlas are left out.
    /// </summary>
    private Dictionary<char, UISpriteData> sprite_dictionary_;
    private string number_string_;
    private UISpriteData[] sprites_;

    public override Material material { get { return (atlas_ != null) ? atlas_.spriteMaterial : null; } }

    /// <summary>
    /// Changing the atlas or sprite name drops every sprite cache. The value setters below drop
    /// only the number string, and OnUpdate clears the rest once mChanged is set.
    /// </summary>
    public UIAtlas atlas { get { return atlas_; } set { if(atlas_ != value) { atlas_ = value; number_sprite_name_ = null; sprite_dictionary_ = null; sprites_ = null; mChanged = true; } } }
    public string sprite_name { get { return sprite_name_; } set { if(sprite_name_ != value) { sprite_name_ = value; number_sprite_name_ = null; sprite_dictionary_ = null; sprites_ = null; mChanged = true; } } }
    public bool propotional { get { return propotional_; } set { if(propotional_ != value) { propotional_ = value; mChanged = true; } } }
    public float fixed_width { get { return fixed_width_; } set { if(fixed_width_ != value) { fixed_width_ = value; mChanged = true; } } }
    public Alignment alignment { get { return alignment_; } set { if(alignment_ != value) { alignment_ = value; mChanged = true; } } }
    public float spacing { get { return spacing_; } set { if(spacing_ != value) { spacing_ = value; mChanged = true; } } }
    public Overflow overflow { get { return overflow_; } set { if(overflow_ != value) { overflow_ = value; mChanged = true; } } }
    public ValueMode value_mode { get { return value_mode_; } set { if(value_mode_ != value) { value_mode_ = value; number_string_ = null; mChanged = true; } } }
    public int int_value { get { return int_value_; } set { if(int_value_ != value) { int_value_ = value; number_string_ = null; mChanged = true; } } }
    public float float_value { get { return float_value_; } set { if(float_value_ != value) { float_value_ = value; number_string_ = null; mChanged = true; } } }
    public string value_format { get { return value_format_; } set { if(value_format_ != value) { value_format_ = value; number_string_ = null; mChanged = true; } } }

    /// <summary>
    /// Maps each character to its sprite-name suffix. Any other character in the formatted value
    /// gets a null sprite and is not drawn, though in fixed-width mode it still takes up its slot.
    /// </summary>
    static readonly Dictionary<char, string> kSpriteNameDictionary = new Dictionary<char, string>
    {
        { '0' , "0" },
        { '1' , "1" },
        { '2' , "2" },
        { '3' , "3" },
        { '4' , "4" },
        { '5' , "5" },
        { '6' , "6" },
        { '7' , "7" },
        { '8' , "8" },
        { '9' , "9" },
        { '-' , "minus" },
        { '.' , "dot" },
        { 'a' , "a" },
        { 'b' , "b" },
        { 'c' , "c" },
        { 'd' , "d" },
        { 'e' , "e" },
        { 'f' , "f" },
        { ',' , "comma" },
    };

    /// <summary>
    /// Uses the default ToString when value_format_ is empty; otherwise value_format_ is used as a
    /// .NET format string. Example: 1234 with "N0" gives "1,234" under a culture that groups with
    /// commas.
    /// </summary>
    void UpdateNumberString()
    {
        switch(value_mode_)
        {
            case ValueMode.kInt:
            {
                var value = int_value_;
                number_string_ = string.IsNullOrEmpty(value_format_) ? value.ToString() : value.ToString(value_format_);
                break;
            }

            case ValueMode.kFloat:
            {
                var value = float_value_;
                number_string_ = string.IsNullOrEmpty(value_format_) ? value.ToString() : value.ToString(value_format_);
                break;
            }
        }
    }

    void UpdateSprites()
    {
        // Makes one entry per character, and TryGetValue leaves null for any character without a
        // sprite.
        var characters = number_string_.ToCharArray();
        sprites_ = new UISpriteData[characters.Length];
        for(int i = 0; i < characters.Length; ++i)
        {
            sprite_dictionary_.TryGetValue(characters[i], out sprites_[i]);
        }
    }

    /// <summary>
    /// Measures the natural size, applies the overflow mode, resolves the alignment, then places,
    /// vertically centers, crops and emits one quad per non-null sprite.
    /// </summary>
    void Fill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        // The tint takes the final alpha, is premultiplied if the atlas needs it, and is converted
        // to linear when the project renders in linear color space, alpha included.
        var color = this.color;
        color.a = finalAlpha;
        if(atlas_.premultipliedAlpha) { color = NGUITools.ApplyPMA(color); }

        if(QualitySettings.activeColorSpace == ColorSpace.Linear)
        {
            color.r = Mathf.GammaToLinearSpace(color.r);
            color.g = Mathf.GammaToLinearSpace(color.g);
            color.b = Mathf.GammaToLinearSpace(color.b);
            color.a = Mathf.GammaToLinearSpace(color.a);
        }
		var col = (Color32)color;

        // Computes the natural size at scale 1: widths are summed with spacing between characters,
        // and the height is the tallest sprite. Justified mode leaves spacing out here because its
        // gap comes from leftover width later. Example: three fixed slots of 20 with spacing 2
        // give a width of 64.
        float sprites_width = 0.0f;
        float sprites_height = 0.0f;
        float local_spacing = alignment_ != Alignment.kJustified ? spacing_ : 0.0f;
        for(int i = 0; i < sprites_.Length; ++i)
        {
            var sprite = sprites_[i];
            if(i > 0) { sprites_width += local_spacing; }
            if(propotional_)
            {
                if(sprite != null) { sprites_width += sprite.width; }
            }
            else
            {
                sprites_width += fixed_width_;
            }
            if(sprite != null && sprites_height < sprite.height) { sprites_height = sprite.height; }
        }
        var scale = scale_;
        var display_width = sprites_width * scale;
        var display_height = sprites_height * scale;
        // kShrink takes the smaller of the width and height ratios, applied only when it is below
        // the set scale. Example: a natural width of 100 in a widget 50 wide at scale 1 becomes
        // scale 0.5.
        if(overflow_ == Overflow.kShrink)
        {
            bool adjust_scale = false;
            if(mWidth < display_width) 
            {
                var calc_scale = mWidth / sprites_width; 
                if(scale > calc_scale)
                {
                    scale = calc_scale;
                    adjust_scale = true;
                }
            }
            if(mHeight < display_height) 
            { 
                var calc_scale = mHeight / sprites_height; 
                if(scale > calc_scale)
                {
                    scale = calc_scale;
                    adjust_scale = true;
                }
            }
            if(adjust_scale)
            {
                display_width = sprites_width * scale;
                display_height = sprites_height * scale;
            }
        }
        else if(overflow_ == Overflow.kResize)
        {
            // Only grows the widget, rounding up to whole units; it never shrinks it.
            if(width < display_width) { width = Mathf.CeilToInt(display_width); }
            if(height < display_height) { height = Mathf.CeilToInt(display_height); }
        }
        local_spacing *= scale;
        var alignment = alignment_;
        // kAutomatic follows the pivot's horizontal side: left pivots align left, right pivots
        // align right, and anything else centers.
        if(alignment == Alignment.kAutomatic)
        {
            var p = pivot;
            if(p == UIWidget.Pivot.Left || p == UIWidget.Pivot.TopLeft || p == UIWidget.Pivot.BottomLeft)
            {
                alignment = Alignment.kLeft;
            }
            else if(p == UIWidget.Pivot.Right || p == UIWidget.Pivot.TopRight || p == UIWidget.Pivot.BottomRight)
            {
                alignment = Alignment.kRight;
            }
            else
            {
                alignment = Alignment.kCenter;
            }
        }
        else if(alignment == Alignment.kJustified)
        {
            // Justified needs at least two characters and enough room to spread them; otherwise it
            // falls back to centering.
            if(sprites_.Length <= 1 || display_width > mWidth)
            {
                alignment = Alignment.kCenter;
            }
        }

        // Computes the widget rectangle in local space relative to its pivot, and the inner
        // rectangle that mDrawRegion picks out as fractions of it. Quads are cropped to the inner
        // rectangle.
        var po = pivotOffset;
        float fx0 = -po.x * mWidth;
        float fy0 = -po.y * mHeight;
        float fx1 = fx0 + mWidth;
        float fy1 = fy0 + mHeight;
        var backound = new Vector4(fx0, fy0, fx1, fy1);
        var inner = new Vector4(
            Mathf.Lerp(fx0, fx1, mDrawRegion.x),
            Mathf.Lerp(fy0, fy1, mDrawRegion.y),
            Mathf.Lerp(fx0, fx1, mDrawRegion.z),
            Mathf.Lerp(fy0, fy1, mDrawRegion.w));
        var texture = mainTexture;
		float x = backound.x;
        if(alignment == Alignment.kCenter)
        {
            x += (mWidth - display_width) * 0.5f;
        }
        else if(alignment == Alignment.kRight)
        {
            x += mWidth - display_width;
        }
        else if(alignment == Alignment.kJustified)
        {
            // Spreads the leftover width evenly: one gap per character, with half a gap before the
            // first. Example: width 100, content 70 and 3 characters give gaps of 10 and a start 5
            // in from the left.
            local_spacing = (mWidth - display_width) / sprites_.Length;
            x += local_spacing * 0.5f;
        }
        // In fixed-width mode, each slot advances by fixed_width_ times the scale.
        var propotinal_sprite_add = fixed_width_ * scale;
        for(int i = 0; i < sprites_.Length; ++i)
        {
            var sprite = sprites_[i];
            if(sprite != null)
            {
                // UVRect.
                var uv_rect = new Rect(sprite.x, sprite.y, sprite.width, sprite.height);
                // Converts the sprite's pixel rect in the atlas to normalized texture coordinates.
                uv_rect = NGUIMath.ConvertToTexCoords(uv_rect, texture.width, texture.height);
                var uv = new Vector4(uv_rect.xMin, uv_rect.yMin, uv_rect.xMax, uv_rect.yMax);
                // FillRect
                float char_x = x;
                // In fixed-width mode, a narrower sprite is offset by half the unscaled width
                // difference. A wider sprite starts at the slot's left edge.
                if(!propotional_)
                {
                    var offset = fixed_width_ - sprite.width;
                    if(offset > 0.0f) { char_x += offset * 0.5f; }
                }
                var rect = new Vector4(0.0f, 0.0f, sprite.width, sprite.height);
                if(scale != 1.0f) { rect.z *= scale; rect.w *= scale; }
                // In proportional mode, the pen advances by the scaled sprite width.
                if(propotional) { x += rect.z; }
                // Centers the sprite vertically within the widget height.
                var adjust = (mHeight - rect.w) * 0.5f;
                rect.x += char_x;
                rect.y += backound.y + adjust;
                rect.z += char_x;
                rect.w += backound.y + adjust;
                // Clips the quad to the inner draw region. A quad left with no area is skipped
                // entirely.
                var crop = new Vector4(
                    rect.x < inner.x ? inner.x : rect.x,
                    rect.y < inner.y ? inner.y : rect.y,
                    rect.z > inner.z ? inner.z : rect.z,
                    rect.w > inner.w ? inner.w : rect.w);
				if(crop.z - crop.x > 0.0f && crop.w - crop.y > 0.0f)
				{
	                verts.Add(new Vector3(crop.x, crop.y));
	                verts.Add(new Vector3(crop.x, crop.w));
	                verts.Add(new Vector3(crop.z, crop.w));
	                verts.Add(new Vector3(crop.z, crop.y));
	                // Trims the UVs by the same fractions as the quad, so the cropped quad shows
	                // the matching part of the glyph.
	                if(overflow_ == Overflow.kClamp)
	                {
	                    float width = rect.z - rect.x;
	                    float height = rect.w - rect.y;
	                    uv = new Vector4(
	                        Mathf.Lerp(uv.x, uv.z, (crop.x - rect.x) / width), 
	                        Mathf.Lerp(uv.y, uv.w, (crop.y - rect.y) / height), 
	                        Mathf.Lerp(uv.x, uv.z, (crop.z - rect.x) / width), 
	                        Mathf.Lerp(uv.y, uv.w, (crop.w - rect.y) / height));
	                }
	                uvs.Add(new Vector2(uv.x, uv.y));
	                uvs.Add(new Vector2(uv.x, uv.w));
	                uvs.Add(new Vector2(uv.z, uv.w));
	                uvs.Add(new Vector2(uv.z, uv.y));
	                cols.Add(col);
	                cols.Add(col);
	                cols.Add(col);
	                cols.Add(col);
				}
            }
            if(!propotional_) { x += propotinal_sprite_add; }
            x += local_spacing;
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    /// <summary>
    /// Any property change clears every cache, so the next OnFill rebuilds them from the current
    /// settings.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        if(mChanged)
        {
            number_sprite_name_ = null;
            sprite_dictionary_ = null;
            number_string_ = null;
            sprites_ = null;
        }
    }

    /// <summary>
    /// Each cached step is rebuilt only when null. Drawing stops quietly if there is no texture,
    /// the sprite name has no known suffix, the atlas has none of the character sprites, or the
    /// number formats to an empty string.
    /// </summary>
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        if(mainTexture == null) { return; }
        if(number_sprite_name_ == null)
        {
            number_sprite_name_ = GetNumberSpriteName(sprite_name_);
            if(number_sprite_name_ == null) { return; }
        }
        if(sprite_dictionary_ == null)
        {
            sprite_dictionary_ = new Dictionary<char, UISpriteData>();
            foreach(var sprite_name in kSpriteNameDictionary)
            {
                var sprite = atlas_.GetSprite(number_sprite_name_ + sprite_name.Value);
                if(sprite != null) { sprite_dictionary_.Add(sprite_name.Key, sprite); }
            }
        }
        if(sprite_dictionary_.Count <= 0) { return; }
        if(number_string_ == null) { UpdateNumberString(); }
        if(sprites_ == null) { UpdateSprites(); }
        if(sprites_.Length <= 0) { return; }

		// Index of the first vertex this widget adds, passed to onPostFill listeners so they can
		// adjust only these vertices.
		var offset = verts.size;

        Fill(verts, uvs, cols);

        if(onPostFill != null) { onPostFill(this, offset, verts, uvs, cols); }
    }

    /// <summary>
    /// Returns the name without the first dictionary suffix it ends with, or null if none matches.
    /// Example: "score0" ends with "0" and yields "score".
    /// </summary>
    private static string GetNumberSpriteName(string sprite_name)
    {
        string number_sprite_name = null;
        foreach(var sprite_name_suffix in kSpriteNameDictionary.Values)
        {
            var suffix_length = sprite_name_suffix.Length;
            if(sprite_name.Length >= suffix_length && string.Compare(sprite_name, sprite_name.Length - suffix_length, sprite_name_suffix, 0, suffix_length) == 0)
            {
                number_sprite_name = sprite_name.Substring(0, sprite_name.Length - suffix_length);
                break;
            }
        }
        return number_sprite_name;
    }
}

} // Battle.UI
