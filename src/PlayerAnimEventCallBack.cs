/*
 * Forwards each AnimEvent_ method to the matching call on the assigned player, so m_Player must be
 * set before any of them runs. The hunter grenade event reuses ThrowGrenade.
 */
using UnityEngine;

public class PlayerAnimEventCallBack : MonoBehaviour {

	public BrariVex.Player m_Player;

	public void AnimEvent_ThrowGrenade()
	{
		m_Player.ThrowGrenade();
	}

	public void AnimEvent_KnifeAttackTrail()
	{
		m_Player.GenerateKnifeAttackTrail();
	}

    public void AnimEvent_ProtossShootBullet()
    {
        m_Player.ProtossShootBullet();
    }
	
	// 源能手 投出源能弹
    public void AnimEvent_ProtossThrowEnergyShell()
    {
        m_Player.ProtossThrowEnergyShell();
    }

    public void AnimEvent_GingerManSkill01End()
    {
        m_Player.GingerManSkill01End();
    }

    public void AnimEvent_HunterSkill01ThrowGrenade()
    {
        m_Player.ThrowGrenade();
    }
}
