/*
 * Binds each CharacterFSM state to the Player whose input and animations it drives.
 */
namespace BrariVex
{
    public class PlayerState : CharacterFSM.State
    {
        protected Player m_player;

        public PlayerState(Player player)
        {
            this.m_player = player;
        }
    }
}
