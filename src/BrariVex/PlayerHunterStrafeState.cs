namespace BrariVex
{
    /// <summary>
    /// The hunter's strafe: moves and fires like the run-and-shoot state.
    /// </summary>
    public class PlayerHunterStrafeState : PlayerRunAndShootState
    {
        public PlayerHunterStrafeState(Player player) : base(player)
        {
        }
    }
}
