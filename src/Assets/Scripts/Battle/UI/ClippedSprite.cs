/*
 * Draws one atlas sprite as a single quad cropped to the widget's draw region, shrinking the
 * texture coordinates in step so the image is cut off rather than squashed. The sprite data is
 * cached in sprite_ and dropped when the atlas or name changes or the widget is marked changed. It
 * is then looked up again on the next OnFill or MakePixelPerfect.
 */
using UnityEngine;

namespace Battle.UI
{
	public class ClippedSprite : UIWidget
	{
		[SerializeField] UIAtlas atlas_;
		[SerializeField] string sprite_name_ = string.Empty;
		UISpriteData sprite_;

		public override Material material { get { return (atlas_ != null) ? atlas_.spriteMaterial : null; } }
		public UIAtlas atlas
		{
			get
			{
				return atlas_;
			}
			set
			{
				if (atlas_ != value)
				{
					atlas_ = value;
					sprite_ = null;
					mChanged = true;
				}
			}
		}
		public string sprite_name
		{
			get
			{
				return sprite_name_;
			}
			set
			{
				if (sprite_name_ != value)
				{
					sprite_name_ = value;
					sprite_ = null;
					mChanged = true;
				}
			}
		}

		void Fill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
		{
			var color = this.color;
			// Alpha comes from finalAlpha, is premultiplied when the atlas needs it, and in linear
			// color space all four channels, alpha included, are converted.
			color.a = finalAlpha;

			if (atlas_.premultipliedAlpha) color = NGUITools.ApplyPMA(color);

			if ( QualitySettings.activeColorSpace == ColorSpace.Linear )
			{
				color.r = Mathf.GammaToLinearSpace( color.r );
				color.g = Mathf.GammaToLinearSpace( color.g );
				color.b = Mathf.GammaToLinearSpace( color.b );
				color.a = Mathf.GammaToLinearSpace( color.a );
			}

			var col  = (Color32)color;

			var pivot_offset = pivotOffset;
			// Widget rectangle in local space, with the origin moved by the pivot; for example,
			// width 100 with pivot x 0.5 gives x from -50 to 50.
			float fx0	= -pivot_offset.x * mWidth;
			float fy0	= -pivot_offset.y * mHeight;
			float fx1	= fx0 + mWidth;
			float fy1	= fy0 + mHeight;

			var vert_region = new Vector4(
				fx0,	fy0,	// x0, y0
				fx1,	fy1		// x1, y1
			);
			// mDrawRegion holds fractions of the widget rect, so region x 0.25 on the rect above
			// gives a left edge of -25.
			var vert_new_region = new Vector4(
				Mathf.Lerp(fx0,	fx1, mDrawRegion.x),
				Mathf.Lerp(fy0,	fy1, mDrawRegion.y),
				Mathf.Lerp(fx0,	fx1, mDrawRegion.z),
				Mathf.Lerp(fy0,	fy1, mDrawRegion.w)
			);

			var tex			= mainTexture;
			var sprite_rect	= new Rect(sprite_.x, sprite_.y, sprite_.width, sprite_.height);
			sprite_rect = NGUIMath.ConvertToTexCoords(sprite_rect, tex.width, tex.height);
			var uv_region = new Vector4(
				sprite_rect.xMin, sprite_rect.yMin, sprite_rect.xMax, sprite_rect.yMax
			);

			var vert_width	= vert_region.z - vert_region.x;
			var vert_height	= vert_region.w - vert_region.y;

			// Each UV edge uses the same fraction as its vertex edge: (-25 - -50) / 100 = 0.25 of
			// the way across the sprite's UV rect, which keeps texels aligned with the crop.
			var uv_new_region = new Vector4(
				Mathf.Lerp(uv_region.x, uv_region.z, (vert_new_region.x - vert_region.x) / vert_width),
				Mathf.Lerp(uv_region.y, uv_region.w, (vert_new_region.y - vert_region.y) / vert_height),
				Mathf.Lerp(uv_region.x, uv_region.z, (vert_new_region.z - vert_region.x) / vert_width),
				Mathf.Lerp(uv_region.y, uv_region.w, (vert_new_region.w - vert_region.y) / vert_height)
			);

			// Vertices, UVs and colors are added in the same corner order, so entry i of each list
			// describes one corner.
			verts.Add(new Vector3(vert_new_region.x,	vert_new_region.y));
			verts.Add(new Vector3(vert_new_region.x,	vert_new_region.w));
			verts.Add(new Vector3(vert_new_region.z,	vert_new_region.w));
			verts.Add(new Vector3(vert_new_region.z,	vert_new_region.y));

			uvs.Add(new Vector2(uv_new_region.x, uv_new_region.y));
			uvs.Add(new Vector2(uv_new_region.x, uv_new_region.w));
			uvs.Add(new Vector2(uv_new_region.z, uv_new_region.w));
			uvs.Add(new Vector2(uv_new_region.z, uv_new_region.y));

			cols.Add(col);
			cols.Add(col);
			cols.Add(col);
			cols.Add(col);
		}

		public override void MakePixelPerfect()
		{
			if (sprite_ == null)
			{
				if (atlas_ != null)
				{
					sprite_ = atlas_.GetSprite(sprite_name_);
				}
				if (sprite_ == null)
				{
					return;
				}
			}

			base.MakePixelPerfect();
			var tex = mainTexture;
			if (tex == null)
			{
				return;
			}

			if (tex != null)
			{
				float pixelSize = atlas_.pixelSize;
				// Size includes the sprite padding and is scaled by the atlas pixel size; for
				// example, width 32 plus padding 1 at pixel size 1 gives 33, which becomes 34
				// below.
				int w = Mathf.RoundToInt(pixelSize * (sprite_.width + sprite_.paddingLeft + sprite_.paddingRight));
				int h = Mathf.RoundToInt(pixelSize * (sprite_.height + sprite_.paddingTop + sprite_.paddingBottom));

				// Odd dimension sizes cause sprites to become blurry when the scale is not pixel-perfect
				if ((w & 1) == 1) ++w;
				if ((h & 1) == 1) ++h;
				width = w;
				height = h;
			}
		}

		protected override void OnInit()
		{
			base.OnInit();
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();

			// Any change flag drops the cached sprite, so OnFill re-fetches it by name on the next
			// rebuild.
			if (mChanged)
			{
				sprite_ = null;
			}
		}

		public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
		{
			if (mainTexture == null) return;

			if (sprite_ == null)
			{
				sprite_ = atlas_.GetSprite(sprite_name_);
				if (sprite_ == null) return;
			}

			// start is the vertex count before this widget's quad, letting onPostFill locate its
			// four vertices.
			var start = verts.size;
			Fill(verts, uvs, cols);

			if (onPostFill != null) onPostFill.Invoke(this, start, verts, uvs, cols);
		}
	}
}
