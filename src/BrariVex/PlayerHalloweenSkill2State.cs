namespace BrariVex
{
    /// <summary>
    /// The Halloween avatar's second skill cast: played as the upper-body throw, then back to the
    /// state the input asks for.
    /// </summary>
    public class PlayerHalloweenSkill2State : PlayerThrowGrenadeState
    {
        public PlayerHalloweenSkill2State(Player player) : base(player)
        {
        }
    }
}
