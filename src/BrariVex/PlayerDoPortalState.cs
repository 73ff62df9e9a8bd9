/*
 * Hides the player's model while a portal is used. On entry it records and disables each child
 * renderer that has no ParticleSystem, and it deactivates the particle objects instead. Exit
 * restores every saved value whose object still exists. For the master player, each update forces
 * the third-person camera's horizontal angle to the player's yaw, and exit releases that lock.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrariVex
{
    public class PlayerDoPortalState : PlayerState
    {
        Dictionary<Renderer, bool> originalMatShowMap;
        Dictionary<ParticleSystem, bool> m_OriginalParticleShowMap;

        public PlayerDoPortalState(Player player) : base(player)
        {
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            // New maps on each entry, so exit restores only what this visit changed.
            originalMatShowMap = new Dictionary<Renderer, bool>();
            m_OriginalParticleShowMap = new Dictionary<ParticleSystem, bool>();

            //隐藏其他所有mesh
            foreach (var child in m_player.PlayerObject.GetComponentsInChildren<Renderer>())
            {
                var ps = child.GetComponent<ParticleSystem>();
                // For particle objects the saved value is the GameObject's activeSelf, not the
                // renderer's enabled flag.
                if (child != null && ps == null)
                {
                    originalMatShowMap[child] = child.enabled;
                    child.enabled = false;
                }
                else if (child != null && ps != null)
                {
                    m_OriginalParticleShowMap[ps] = ps.gameObject.activeSelf;
                    ps.gameObject.SetActive(false);
                }
            }
        }

        protected override void OnExit()
        {
            base.OnExit();

            foreach (var item in originalMatShowMap.Keys)
            {
                // Skips objects destroyed while the state was active.
                if (item != null && item.gameObject != null)
                {
                    item.enabled = originalMatShowMap[item];
                }
            }

            foreach (var item in m_OriginalParticleShowMap.Keys)
            {
                if (item != null && item.gameObject != null)
                {
                    item.gameObject.SetActive(m_OriginalParticleShowMap[item]);
                }
            }

            // Releases the camera's forced horizontal angle that OnUpdate set for the master
            // player.
            if (GameApp.GetInstance().GetGameScene().IsMaster(m_player)) 
            {
                (GameApp.GetInstance().GetGameScene().GetCamera() as TPSSimpleCameraScript).ForceSetAngleH(false, 0);
            }
        }


        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);

            if (GameApp.GetInstance().GetGameScene().IsMaster(m_player))
            {
                (GameApp.GetInstance().GetGameScene().GetCamera() as TPSSimpleCameraScript).ForceSetAngleH(true, m_player.GetTransform().rotation.eulerAngles.y);
            }

        }

    }
}
