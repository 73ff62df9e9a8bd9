namespace BrariVex
{
    /// <summary>
    /// The hunter's mark: the normal throw; its animation event throws the mark item because the
    /// player is in this state.
    /// </summary>
    public class PlayerHunterMarkState : PlayerThrowGrenadeState
    {
        public PlayerHunterMarkState(Player player) : base(player)
        {
        }
    }
}
