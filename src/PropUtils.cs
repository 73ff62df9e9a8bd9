using System;
using System.Collections.Generic;

/// <summary>
/// A named store of reply values: response handlers set them, screens poll them. A missing key
/// reads as the default (0, empty text, null), so a status key reads as Loading until set.
/// </summary>
public class PropUtils
{
	private Dictionary<string, object> m_props = new Dictionary<string, object>();

	public void SetProp(string key, object value)
	{
		m_props[key] = value;
	}

	public object GetObject(string key)
	{
		object value;
		return m_props.TryGetValue(key, out value) ? value : null;
	}

	public int GetInt(string key, int defaultValue = 0)
	{
		object value = GetObject(key);
		return value == null ? defaultValue : Convert.ToInt32(value);
	}

	public long GetLong(string key, long defaultValue = 0)
	{
		object value = GetObject(key);
		return value == null ? defaultValue : Convert.ToInt64(value);
	}

	public string GetString(string key, string defaultValue = "")
	{
		object value = GetObject(key);
		return value == null ? defaultValue : value.ToString();
	}
}
