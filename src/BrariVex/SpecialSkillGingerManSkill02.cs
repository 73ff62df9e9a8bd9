/*
 * Implements a skill that puts the player into a grenade-throw state and throws a spread of
 * grenades. HandleSkillInput starts the skill and switches state on a start input, and Update
 * stops it on the first update after it has started. ThrowGrenade spawns m_GrenadeCount grenades
 * at the left hand's world position, pushes each along the camera pitch and player yaw with a
 * larger impulse per grenade, and gives each one its owning player.
 */
using UnityEngine;

namespace BrariVex
{
    public class SpecialSkillGingerManSkill02 : Skill 
    {
        private const int		m_GrenadeCount = 3;

        private Transform		leftHandTran = null;
        private Transform		upperBodyRotate;
        public SpecialSkillGingerManSkill02(Skill.SkillInfo skill_info)
            : base(skill_info)
        {
        }

        public override void HandleSkillInput(bool isStart)
        {
            if (isStart == true)
            {
                Start();
                m_Player.SetState(m_Player.GingerManThrowGrenadeState);
            }
        }

        public override bool CanUse()
        {
            bool can_use = base.CanUse();
                
            // The skill cannot be used while the player is jumping, even if the base checks pass.
            if (can_use
                && m_Player.Jump == true)
                can_use = false;

            return can_use;
        }

        protected override void Start()
        {
            base.Start();
        }
        
        public override void Update(float delta_time)
        {
            // Stops on the first update after Start, so the skill itself stays started for a
            // single update.
            if (m_bStarted == true)
            {
                Stop();
            }
        }


        public void ThrowGrenade()
        {
            leftHandTran = m_Player.GetTransform().Find("Bip01/UpBodyRotate/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Bip01 L Hand");
            upperBodyRotate = m_Player.GetTransform().Find("Bip01/UpBodyRotate");
            GameObject obj_create_pos = new GameObject();
            obj_create_pos.transform.parent = upperBodyRotate;
            obj_create_pos.transform.position = leftHandTran.position;
            obj_create_pos.transform.localRotation = Quaternion.Euler(new Vector3(285f, 320f, 128f));
            Vector3 new_position = obj_create_pos.transform.position;
            GameObject.Destroy(obj_create_pos);
            for (int i = 0; i < m_GrenadeCount; ++i)
            {
                GameObject grenade = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/GingerManGrenade"), new_position, Quaternion.identity) as GameObject;

                Rigidbody rigidbody = grenade.GetComponent<Rigidbody>();
                if (rigidbody != null)
                {
                    // Pitch is the camera pitch minus 10 degrees, and yaw comes from the player's
                    // body rather than the camera.
                    Vector3 fire_direction = Quaternion.Euler(m_Player.CameraPitchAngle - 10.0f, m_Player.GetTransform().eulerAngles.y, 0.0f) * Vector3.forward;
                    // The impulses are 19, 21 and 23 for i = 0, 1 and 2, so the grenades fly along
                    // the same line to different distances.
                    float velocity = 19.0f + 2.0f * i;
                    rigidbody.AddForce(fire_direction * velocity, ForceMode.Impulse);
                    // The integer Random.Range excludes its upper bound, so the y spin amount is 5
                    // to 9.
                    iTween.RotateBy(grenade, iTween.Hash("y", Random.Range(5, 10), "time", 10, "easetype", "easeOutExpo", "islocal", true));
                }
                GingerManGrenadeItem grenade_script = grenade.GetComponent<GingerManGrenadeItem>();
                if (grenade_script != null)
                {
                    grenade_script.SetPlayer(m_Player);
                }
            }
        }
    }
}
