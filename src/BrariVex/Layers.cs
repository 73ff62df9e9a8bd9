namespace BrariVex
{
    /// <summary>
    /// Layers a player's object moves between: alive, dead (no longer hit or aimed at), and the
    /// ground probed below it.
    /// </summary>
    public enum Layers
    {
        Terrain = PhysicsLayer.FLOOR,
        Player = PhysicsLayer.PLAYER,
        DeadPlayer = PhysicsLayer.DEADBODY,
    }
}
