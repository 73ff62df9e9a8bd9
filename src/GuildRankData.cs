using Boomlagoon.JSON;

/// <summary>
/// One guild row of the guild rank lists.
/// </summary>
public class GuildRankData
{
	public string id = string.Empty;
	public string name = string.Empty;
	public int level;
	public int score;
	public int rank;

	/// <summary>
	/// Reads {"guild_uuid", "guild_name", "guild_level", "score", "rank"}; missing keys give empty or 0.
	/// </summary>
	public static GuildRankData FromJson(JSONValue value)
	{
		JSONObject obj = value.Obj;
		GuildRankData data = new GuildRankData();
		data.id = obj.GetString("guild_uuid");
		data.name = obj.GetString("guild_name");
		data.level = (int)obj.GetNumber("guild_level");
		data.score = (int)obj.GetNumber("score");
		data.rank = (int)obj.GetNumber("rank");
		return data;
	}
}
