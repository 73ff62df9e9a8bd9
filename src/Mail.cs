using Boomlagoon.JSON;

/// <summary>
/// A mail from the game server: its id, kind, read state and the JSON payload the mail screens
/// parse. Two mails are equal when their ids are.
/// </summary>
public class Mail
{
	public enum Type
	{
		System = 0,
		Reward = 1,
	}

	public enum State
	{
		New = 0,
		Read = 1,
		Deleted = 2,
	}

	public string id = string.Empty;
	public Type type;
	public State state;
	public string data = string.Empty;

	/// <summary>
	/// Reads one entry of the server's "Mails" array: {"MailId", "Type", "State", "Data"}, Data
	/// being the payload as a JSON string.
	/// </summary>
	public static Mail FromJson(JSONValue value)
	{
		JSONObject obj = value.Obj;
		Mail mail = new Mail();
		mail.id = obj.GetString("MailId");
		mail.type = (Type)(int)obj.GetNumber("Type");
		mail.state = (State)(int)obj.GetNumber("State");
		mail.data = obj.GetString("Data");
		return mail;
	}

	public override bool Equals(object obj)
	{
		Mail other = obj as Mail;
		return other != null && id == other.id;
	}

	public override int GetHashCode()
	{
		return id == null ? 0 : id.GetHashCode();
	}
}
