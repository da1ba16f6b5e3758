/*
 * Shows the map texture scaled up by CORRECTION_SIZE and reports that scaled size as the field
 * size.
 */
namespace Travel
{
	public class TravelFieldMapImage : AssetBundleImage 
	{
		/// <summary>
		/// For example, a 1024x512 texture with the default factor of 2 gives a 2048x1024 field.
		/// </summary>
		[UnityEngine.SerializeField] int CORRECTION_SIZE=2;
		public UnityEngine.Vector2 field_size
		{
			get
			{
				// This reads mainTexture, so it is valid only after loadCallback has assigned a
				// texture.
				return new UnityEngine.Vector2(ui_texture_.mainTexture.width*CORRECTION_SIZE,ui_texture_.mainTexture.height*CORRECTION_SIZE);
			}
		}
		protected override void loadCallback(UnityEngine.Texture in_texture)
		{
			ui_texture_.mainTexture=in_texture;
			ui_texture_.SetDimensions(ui_texture_.mainTexture.width*CORRECTION_SIZE,ui_texture_.mainTexture.height*CORRECTION_SIZE);
		}
	}
}
