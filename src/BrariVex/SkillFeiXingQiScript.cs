using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// Engineer drone. It stays where SpecialSkillEngineer pins it until Fire, then flies
    /// straight at the target point fast enough to arrive within 0.8 s, before the skill's
    /// one-second timer removes it. The damage itself is dealt by the skill.
    /// </summary>
    public class SkillFeiXingQiScript : MonoBehaviour
    {
        private const float MinFlySpeed = 30.0f;
        private const float ArriveTime = 0.8f;

        private Player m_Player;
        private bool m_bFired;
        private Vector3 m_v3Target;
        private float m_fSpeed;

        public void Init(Player player)
        {
            m_Player = player;
            m_bFired = false;
        }

        public void Fire(Vector3 target)
        {
            m_v3Target = target;
            // e.g. a target 40 away is reached at 50 units per second.
            m_fSpeed = Mathf.Max(MinFlySpeed, Vector3.Distance(transform.position, target) / ArriveTime);
            transform.LookAt(target);
            m_bFired = true;
        }

        void Update()
        {
            // A drone whose engineer has left the battle is removed; its skill no longer runs.
            if (m_Player == null || m_Player.GetTransform() == null)
            {
                Destroy(gameObject);
                return;
            }
            if (!m_bFired)
            {
                return;
            }
            Vector3 toTarget = m_v3Target - transform.position;
            float step = m_fSpeed * Time.deltaTime;
            if (toTarget.magnitude <= step)
            {
                transform.position = m_v3Target;
                m_bFired = false;
            }
            else
            {
                transform.position += toTarget.normalized * step;
            }
        }
    }
}
