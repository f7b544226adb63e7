using UnityEngine;

/// <summary>
/// An app of the More Apps panel and its icon.
/// </summary>
public class SmartMoreApp
{
	public MoreVo moreVo;
	public Texture2D icon = new Texture2D(1, 1, TextureFormat.ATC_RGB4, false);
}
