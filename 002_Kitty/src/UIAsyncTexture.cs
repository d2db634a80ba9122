using Core.AssetManager;
using UnityEngine;

/// <summary>
/// An NGUI texture widget that shows a texture asset named by id. A texture the AssetManager does
/// not hold shows as a blank texture; a null id clears it.
/// </summary>
public class UIAsyncTexture : UITexture
{
	private string textureAssetId;

	/// <summary>
	/// The alpha the widget fades in to once its texture is shown.
	/// </summary>
	public float MaxTweenAlpha { get; set; } = 1f;

	public string TextureAssetId
	{
		get
		{
			return textureAssetId;
		}
		set
		{
			textureAssetId = value;
			mainTexture = value == null ? null : (AssetManager.Instance.Get<Texture>(value) ?? new Texture());
		}
	}

	public void SetTextureAssetId(string assetId)
	{
		TextureAssetId = assetId;
	}
}
