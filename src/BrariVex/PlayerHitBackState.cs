using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Knock-back: the player slides hitBackDistance along hitBackDir while the knock clip plays,
    /// then returns to idle.
    /// </summary>
    public class PlayerHitBackState : PlayerState
    {
        private const string KnockLowerBody = "Knock01_LowerBody";
        private const string KnockUpperBody = "Knock01_UpperBody";
        private float m_fKnockTime;
        private float m_fKnockLength = 1f;
        private Vector3 m_v3Dir = Vector3.zero;

        public PlayerHitBackState(Player player) : base(player)
        {
        }

        protected override void OnEnter()
        {
            m_player.AnimationCrossFade(KnockLowerBody, WrapMode.Once, 0.1f);
            m_player.AnimationCrossFade(KnockUpperBody, WrapMode.Once, 0.1f);
            m_fKnockLength = Mathf.Max(m_player.AnimationLength(KnockLowerBody), 0.1f);
            m_fKnockTime = 0f;
            m_v3Dir = m_player.hitBackDir;
            m_v3Dir.y = 0;
            m_v3Dir.Normalize();
        }

        protected override void OnExit()
        {
            m_player.AnimationStop(KnockLowerBody);
            m_player.AnimationStop(KnockUpperBody);
        }

        protected override void OnUpdate(float deltaTime)
        {
            m_fKnockTime += deltaTime;
            if (m_fKnockTime < m_fKnockLength)
            {
                // The whole distance is covered over the clip, e.g. 2 units in a 0.5 s clip move
                // 4 units per second.
                m_player.Move((m_v3Dir * (m_player.hitBackDistance / m_fKnockLength) + Physics.gravity) * deltaTime);
            }
            else
            {
                m_player.SetState(m_player.IDLE_STATE);
            }
        }
    }
}
