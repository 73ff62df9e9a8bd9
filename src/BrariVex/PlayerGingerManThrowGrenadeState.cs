namespace BrariVex
{
    /// <summary>
    /// The ginger man's grenade throw: the normal throw; its animation event throws the skill's
    /// grenade because the player is in this state.
    /// </summary>
    public class PlayerGingerManThrowGrenadeState : PlayerThrowGrenadeState
    {
        public PlayerGingerManThrowGrenadeState(Player player) : base(player)
        {
        }
    }
}
