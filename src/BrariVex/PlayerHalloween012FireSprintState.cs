namespace BrariVex
{
    /// <summary>
    /// The Halloween avatar's fire sprint: runs like the run state at the sprint's walk speed.
    /// </summary>
    public class PlayerHalloween012FireSprintState : PlayerRunState
    {
        public PlayerHalloween012FireSprintState(Player player) : base(player)
        {
        }
    }
}
