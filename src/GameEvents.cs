using UnityEngine;

/// <summary>
/// A player left the room; User is null when the player was not spawned.
/// </summary>
public class UserLeaveRoomEvent
{
    public BrariVex.Player User { get; private set; }

    public UserLeaveRoomEvent(BrariVex.Player user)
    {
        User = user;
    }
}

/// <summary>
/// The king-of-the-hill point moved.
/// </summary>
public class ChangePositionEvent
{
}

/// <summary>
/// King-of-the-hill state from the room variable: state, point index and the teams' gold.
/// </summary>
public class UpdateKOHInfoEvent
{
    public int State { get; private set; }
    public int Index { get; private set; }
    public int BlueTeamGold { get; private set; }
    public int RedTeamGold { get; private set; }

    public UpdateKOHInfoEvent(int state, int index, int blueTeamGold, int redTeamGold)
    {
        State = state;
        Index = index;
        BlueTeamGold = blueTeamGold;
        RedTeamGold = redTeamGold;
    }
}

/// <summary>
/// A king-of-the-hill bag to spawn: position, pickup id and the owner's user id.
/// </summary>
public class UpdateSpawnPickupItemEvent
{
    public Vector3 SpawnPos { get; private set; }
    public int Id { get; private set; }
    public int Owner { get; private set; }

    public UpdateSpawnPickupItemEvent(Vector3 spawnPos, int id, int owner)
    {
        SpawnPos = spawnPos;
        Id = id;
        Owner = owner;
    }
}
