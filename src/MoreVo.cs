/// <summary>
/// One More Apps entry; its thumbnail address is filled from the server's JSON.
/// </summary>
public class MoreVo
{
	public string thumbnailUrl{get;set;}
}
