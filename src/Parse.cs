using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Reads the ad server's JSON answers.
/// </summary>
public class Parse
{
	public DataInfo GetFullScreen(string text)
	{
		try{
			return JsonConvert.DeserializeObject<DataInfo>(text);
		}catch(JsonException){
			return null; // not a JSON object
		}
	}

	public List<MoreVo> GetMoreApp(string text)
	{
		return JsonConvert.DeserializeObject<List<MoreVo>>(text);
	}

	public string GetRateUrl(string text)
	{
		return (string)JObject.Parse(text)["url"];
	}
}
