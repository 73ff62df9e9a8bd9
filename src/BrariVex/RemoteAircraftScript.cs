using UnityEngine;

namespace BrariVex
{
    /// <summary>
    /// The mechanic's remote aircraft. On the owner's master it flies level where the input
    /// steers it, faces the camera heading and, while fire is held, shoots RemoteAirCraftBullet
    /// rounds toward the camera's aim at the configured rate and damage; other clients mirror the
    /// synced transform. It dies when its HP runs out, its life ends, its owner dies or the owner
    /// takes its own controller back, and then tells the skill.
    /// </summary>
    public class RemoteAircraftScript : ItemScript
    {
        private const float MoveSpeed = 8.0f;
        private const float BulletSpeed = 60.0f;
        private const float BulletRange = 100.0f;

        private InputController m_InputController;
        private float m_MaxHp = 500.0f;
        private float m_Hp = 500.0f;
        private float m_Damage = 10.0f;
        private float m_FireInterval = 0.2f;
        private float m_LastFireTime = -1.0f;
        private float m_Life;
        private float m_StartTime;
        private bool m_bDead;

        private NetworkTransformSender mTransSender;
        private NetworkTransformReceiver mTransReceiver;

        public override ItemObjType GetItemType()
        {
            return ItemObjType.RemoteAircraft;
        }

        public float HP
        {
            get { return m_Hp; }
        }

        public bool IsDead()
        {
            return m_bDead;
        }

        /// <summary>
        /// inputController is null on the clients that only mirror the aircraft; life 0 means it
        /// lasts until shot down or recalled.
        /// </summary>
        public void Init(Player player, InputController inputController, float life)
        {
            m_Player = player;
            m_InputController = inputController;
            DataConfig.RemoteAircraftData data = ConfigManager.Instance().GetDataConfig().mRemoteAircraftData;
            if (data != null)
            {
                m_MaxHp = data.mMaxHP;
                m_Damage = data.mDamage;
                // e.g. 300 rounds a minute is one every 0.2 s.
                m_FireInterval = data.mAttackRpm > 0f ? 60.0f / data.mAttackRpm : m_FireInterval;
            }
            m_Hp = m_MaxHp;
            m_Life = life;
            m_StartTime = Time.time;
            m_bDead = false;

            if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
            {
                mTransSender = gameObject.AddComponent<NetworkTransformSender>();
                mTransSender.SetSkillObj();
                mTransSender.StartSendTransform();
            }
            else
            {
                gameObject.AddComponent<NetworkTransformInterpolation>();
                mTransReceiver = gameObject.AddComponent<NetworkTransformReceiver>();
                mTransReceiver.SetReceive(true);
            }
        }

        public override void GotHit(ItemOnHitInfo hitInfo)
        {
            m_Hp -= hitInfo.Damage;
            if (m_Hp <= 0f)
            {
                m_Hp = 0f;
                OnDead();
            }
        }

        /// <summary>
        /// The first call reports the destruction and tells the skill; the object goes at the end
        /// of the frame.
        /// </summary>
        public override void OnDead()
        {
            if (!m_bDead)
            {
                m_bDead = true;
                m_InputController = null;
                SendItemDestroy();
                if (m_Player != null)
                {
                    SpecialSkillRemoteAircraft skill = m_Player.GetSkill(Skill.enSkillType.MechanicalCraftsman_Skill02) as SpecialSkillRemoteAircraft;
                    if (skill != null)
                    {
                        skill.OnAircraftDead(this);
                    }
                }
            }
            Destroy(gameObject);
        }

        public void ReceiveTransform(NetworkTransform trans)
        {
            if (mTransReceiver != null && !m_bDead)
            {
                mTransReceiver.ReceiveTransform(trans);
            }
        }

        void Update()
        {
            if (m_bDead)
            {
                return;
            }
            if (m_Player == null || m_Player.GetTransform() == null || (m_Life > 0f && Time.time - m_StartTime >= m_Life))
            {
                OnDead();
                return;
            }
            if (m_InputController == null)
            {
                return;
            }
            // The owner died or took its controller back for something else.
            if (m_Player.HP <= 0 || m_Player.InputController != null)
            {
                OnDead();
                return;
            }

            m_InputController.Update(Time.deltaTime);
            BaseCameraScript camera = GameApp.GetInstance().GetGameScene().GetCamera();
            transform.rotation = Quaternion.Euler(0f, camera.GetVirtualPlayer().rotation.eulerAngles.y, 0f);
            Vector3 move = m_InputController.MoveDirection;
            move.y = 0f;
            transform.position += move * (MoveSpeed * Time.deltaTime);

            if (m_InputController.IsFire && Time.time - m_LastFireTime >= m_FireInterval)
            {
                Fire(camera.transform.forward);
            }
        }

        private void Fire(Vector3 dir)
        {
            m_LastFireTime = Time.time;
            Vector3 from = transform.position + transform.forward * 1.0f - new Vector3(0f, 0.3f, 0f);
            GameObject obj = Instantiate(PrefabCache.Load<GameObject>("SkillEffect/RemoteAircraftBullet"), from, Quaternion.LookRotation(dir)) as GameObject;
            RemoteAirCraftBulletScript bullet = obj.GetComponent<RemoteAirCraftBulletScript>();
            if (bullet == null)
            {
                return;
            }
            WeaponHitInfo hitInfo = new WeaponHitInfo();
            hitInfo.weaponCategory = WeaponCategory.NoWeapon;
            hitInfo.skillType = Skill.enSkillType.MechanicalCraftsman_Skill02;
            hitInfo.damage = m_Damage;
            m_Player.HandleHitInfo(hitInfo);

            bullet.SetPlayer(m_Player);
            // The bullet names the owner of what it hits through its weapon.
            bullet.m_Weapon = m_Player.GetWeapon() as WeaponBase;
            bullet.HitInfo = hitInfo;
            bullet.MoveDir = dir;
            bullet.Speed = BulletSpeed;
            bullet.AttackRange = BulletRange;
            bullet.Init();
        }
    }
}
