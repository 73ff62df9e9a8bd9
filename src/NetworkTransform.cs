using UnityEngine;
using TNetSdk;

/// <summary>
/// One sample of an object's place as it goes over the room: position, rotation and the network
/// time (ms) when it was taken. On the wire it is an array of x, y, z, qx, qy, qz, qw (floats) and
/// the time (double).
/// </summary>
public class NetworkTransform
{
	public Vector3 Position { get; set; }
	public Quaternion Rotation { get; set; }
	public double TimeStamp { get; set; }

	/// <summary>
	/// The room server's clock in ms, or the local game time without a connection.
	/// </summary>
	public static double Now
	{
		get
		{
			TNetObject connection = TNetManager.Instance().Connection;
			return connection != null ? connection.TimeManager.NetworkTime : Time.time * 1000.0;
		}
	}

	public static NetworkTransform FromTransform(Transform trans)
	{
		NetworkTransform nt = new NetworkTransform();
		nt.Position = trans.position;
		nt.Rotation = trans.rotation;
		nt.TimeStamp = Now;
		return nt;
	}

	public static NetworkTransform FromSFSArray(ISFSArray data)
	{
		NetworkTransform nt = new NetworkTransform();
		nt.Position = new Vector3(data.GetFloat(0), data.GetFloat(1), data.GetFloat(2));
		nt.Rotation = new Quaternion(data.GetFloat(3), data.GetFloat(4), data.GetFloat(5), data.GetFloat(6));
		nt.TimeStamp = data.GetDouble(7);
		return nt;
	}

	public SFSArray ToSFSArray()
	{
		SFSArray data = new SFSArray();
		data.AddFloat(Position.x);
		data.AddFloat(Position.y);
		data.AddFloat(Position.z);
		data.AddFloat(Rotation.x);
		data.AddFloat(Rotation.y);
		data.AddFloat(Rotation.z);
		data.AddFloat(Rotation.w);
		data.AddDouble(TimeStamp);
		return data;
	}

	/// <summary>
	/// True when the position moved more than accuracy or the rotation turned more than accuracy
	/// degrees.
	/// </summary>
	public bool IsDifferent(NetworkTransform other, float accuracy)
	{
		return (Position - other.Position).sqrMagnitude > accuracy * accuracy || Quaternion.Angle(Rotation, other.Rotation) > accuracy;
	}
}
