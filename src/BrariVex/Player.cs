/*
 * Runs one character in both local and networked play. SetEquipSet builds the avatar, weapons,
 * skills, props and talents. Init must then run: it spawns the prefab, mounts the first weapon,
 * avatar meshes and props, computes HP, stamina, shield and walk speed, and creates the
 * PlayerState objects. DoLogic, given a time step, copies input into the movement fields, updates
 * the weapon, the state machine and the skills, and ticks the timed effects. HandleHitInfo scales
 * this player's outgoing hits, and OnHit and OnDotDamage apply incoming ones through dodge,
 * defence, shield and death. The owning instance reports changes through GameSetup, while remote
 * copies are driven by ReceivePlayerUpdatedInfo, ShowNPlayerALive and ShowNPlayerDead.
 */
using BrariVex;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using TNetSdk;
using System.Linq;

namespace BrariVex
{
    /// <summary>
    /// The equipped weapon receives this object through SetWeaponOwner in ChangeWeapon. The
    /// IWeaponOwner region near the end holds the members that change ammo use, handgun bullet
    /// count, weapon damage and magazine size. Every state field below stays null until Init
    /// assigns it.
    /// </summary>
    public class Player : CharacterFSM, IWeaponOwner
    {
        /// <summary>
        /// One state object per behaviour. SetState, OnHit, ThrowGrenade and the portal coroutines
        /// compare playerState against these fields by reference. Init assigns all of them except
        /// DRIVING_STATE, which keeps whatever is stored in this public field. For Avatar_016, Init
        /// uses the _Protoss classes for SHOOT_STATE, RUNSHOOT_STATE and ROLL_STATE.
        /// </summary>
        public PlayerState IDLE_STATE;
        public PlayerState RUN_STATE;
        public PlayerState SHOOT_STATE;
        public PlayerState RUNSHOOT_STATE;
        public PlayerState GOTHIT_STATE;
        public PlayerState HITBACK_STATE;
        public PlayerState DEAD_STATE;
        public PlayerState FORCEIDLE_STATE;
        public PlayerState ROLL_STATE;
        public PlayerState RELOAD_STATE;
        public PlayerState THROWGRENADE_STATE;
        public PlayerState AUTOMATICFIRE_STATE;
        public PlayerState ADVANCINGSHIELDSTATE;
        public PlayerState PRETENDEDDEATH_STATE;
        public PlayerState DRIVING_STATE;
        public PlayerState JUMPGROUNDSTATE;
        public PlayerState SNOWMANSKILL_STATE;
        public PlayerState DOPORTAL_STATE;
        public PlayerState SPIN_STATE;
        public PlayerState ASSASSINATE_STATE;
        public PlayerState FuChouTianShi_STATE;
        public PlayerState Halloween012FireSprintState;
        public PlayerState Halloween012Skill2State;
        public PlayerState GingerManThrowGrenadeState;
        public PlayerState GingerManSprintState;
        public PlayerState hunter_mask_state_;
        public PlayerState hunter_strafe_state_;
        public PlayerState sniper_shield_state_;

        /// <summary>
        /// Receives OnReload from SetState and OnKilled from OnHit and OnDotDamage; while it is
        /// null both notifications are skipped.
        /// </summary>
        private IPlayerInterface m_playerCallBack;
        public void SetPlayerKilledCallBack(IPlayerInterface playerKilledCallBack)
        {
            m_playerCallBack = playerKilledCallBack;
        }

        private Vector3 m_aimTargetPos = Vector3.zero;
        /// <summary>
        /// Seconds since the last SetFaint. While bFaint is set, DoLogic adds the time step and
        /// clears bFaint once the timer reaches faintTime.
        /// </summary>
        protected float faintTimer = -1.0f;
        /// <summary>
        /// While true, WalkSpeed, HandleHitInfo and CalcMaxHp multiply by the MiscData bomb-mode
        /// factors, and CalcMaxShield scales max shield by 0.4. CalcMaxHp and CalcMaxShield only
        /// see a change to this flag the next time they run.
        /// </summary>
        public bool carriedBomb = false; // enter bomb mode

        /// <summary>
        /// Filled in Init from the spawned prefab. animation and anim_ hold the same Animation
        /// component, and respawnTrans is the tagged PlayerRespawn object's transform.
        /// </summary>
        protected GameObject playerObject;
        protected BaseCameraScript gameCamera;
        protected Transform playerTransform;
        protected CharacterController charController;
        protected Animation animation;
        protected Collider collider;
        protected Animation anim_;
        protected Transform respawnTrans;
        protected PlayerState playerState;
        protected InputController inputController;
        protected PlayerAnimationController animationController;

        /// <summary>
        /// While set, Fire does nothing and Move drops all motion. SetFaint and DoLogic turn it on
        /// and off.
        /// </summary>
        protected bool bFaint = false;
        public float faintTime = 0;

        public float hitBackDistance = 0;
        public Vector3 hitBackDir = Vector3.zero;

        /// <summary>
        /// OnHit overwrites these from each hit that gets past dodge and the network early returns.
        /// The defaults stand until the first such hit.
        /// </summary>
        public WeaponHitInfo.enHitBackType m_HitBackType = WeaponHitInfo.enHitBackType.HitBack_Normal;
        public float m_HitBackDistance = 5.0f;
        public Vector3 m_HitBackDir = Vector3.zero;

        /////////////////////////////////////角色属性///////////////////////////////////////

        ////////////跳起状态
        private bool m_bJumping = false;

        public PlayerAnimationController AnimController
        {
            get { return animationController; }
        }

        public bool Jump
        {
            get { return m_bJumping; }
            set { m_bJumping = value; }
        }

        /// <summary>
        /// Non-zero only while a knife is held. Weapon_007 adds its own percent, and Avatar_006
        /// special property 6 adds 0.2. A Weapon_007 knife reporting 0.1 on that avatar gives 0.3.
        /// </summary>
        public float GetSecKillPercent()
        {
            float percent = 0;
            if (GetWeapon().GetWeaponType() == WeaponType.Knife)
            {
                if (GetWeapon().GetWeaponCategory() == WeaponCategory.Weapon_007)
                {
                    percent = ((WeaponPlayerKnife)GetWeapon()).GetSecKillPercent();
                }
                if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_006, 6, m_Avatar.AvtType, m_Avatar.AvtLevel))
                {
                    percent += 0.2f;
                }
            }
            return percent;
        }

        ////////////驾驶状态
        private bool m_bDrive = false;

        /// <summary>
        /// Setting true enters DRIVING_STATE and setting false goes back to IDLE_STATE. Both setter
        /// calls pass through SetState.
        /// </summary>
        public bool Drive
        {
            get { return m_bDrive; }
            set
            {
                m_bDrive = value;
                if (m_bDrive) SetState(DRIVING_STATE);
                else SetState(IDLE_STATE);
            }
        }

        ///////////职衔属性////////////////
        private float m_BeCritFacPer = 0;

        /// <summary>
        /// 被爆头伤害增加百分比
        /// </summary>
        /// <returns></returns>
        public float GetBeCritFacPer()
        {
            return m_BeCritFacPer;
        }
        /// <summary>
        /// Rebuilt from zero each call: 0.1 for Avatar_003 special property 0, otherwise 0. Init is
        /// the only caller shown, so later avatar changes are not picked up until the next Init.
        /// </summary>
        private void CalcBeCritFacPer()
        {
            m_BeCritFacPer = 0;
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_003, 0, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                m_BeCritFacPer += 0.1f;
            }
        }

        ////////////星光套装属性////////////////
        protected Avatar m_Avatar;
        /// <summary>
        /// Selects team spawn points in Init, Revival and TransferToSpawnPoint. It also sets the
        /// team colour in LoadAvatar and CreatePlayerSubEffectObjects. GetAimTargetIsTeam and
        /// ResetPlayerBestMedicalStation use it to match teammates.
        /// </summary>
        public int m_iNGroupID; // when multiplayer game starts, set the group id
        /// <summary>
        /// Copied from Init's bNetPlayer. When true, Init turns on network-driven movement, so Move
        /// ignores local motion, and ChangeWeapon skips the max HP and walk speed recompute.
        /// </summary>
        public bool m_bIsNetControl; // whether the player is controlled by the network


        /// <summary>
        /// Chance from 0 to 1 of a random crit in HandleHitInfo. CalcCritProbability refreshes it
        /// before every non-headshot hit and after each kill.
        /// </summary>
        protected float m_CritProbability = 0.0f;

        ////////////玩家盔甲能量////////////////
        protected float m_Shield = 0.0f;
        /// <summary>
        /// m_ShieldSelfRestoreSpeed is the fraction of max shield regained per second in
        /// UpdateShield. m_LastShieldSelfRestoreSpeed keeps the previous value, so ShieldOn plays
        /// only when regeneration goes from zero to positive.
        /// </summary>
        protected float m_MaxShield = 0.0f;
        protected float m_LastShieldSelfRestoreSpeed = 0.0f;
        protected float m_ShieldSelfRestoreSpeed = 0.0f;

        ////////////玩家服务器端道具通知////////////////
        protected List<Props.enPropsType> m_Props = null;

        /// <summary>
        /// m_Props is created by SetEquipSet, so calling this earlier dereferences null. A prop
        /// added later counts in every modifier check, but it is not mounted unless MountProps runs
        /// again.
        /// </summary>
        public void AddProp(Props.enPropsType prop)
        {
            m_Props.Add(prop);
        }

        /// <summary>
        /// A 10% roll in OnHit sets this for Avatar_001 special property 6. While it is set,
        /// incoming damage keeps only 20%, and DoLogic clears it 3 seconds after the stored start
        /// time.
        /// </summary>
        protected bool m_bDamageAvoidPerOfAvatar001 = false;
        private float m_DamageAvoidPerOfAvatar001StartTime = -1;
        /// <summary>
        /// For Avatar_006, the hit count grows with each hit that passes dodge and adds 0.02 per
        /// earlier hit to the damage multiplier in OnHit. The kill count feeds CalcMaxHp and the
        /// damage percent feeds HandleHitInfo. OnDead zeroes all three.
        /// </summary>
        private int m_Avatar006BeHitCount = 0;
        private float m_Avatar006DamageAdditivePer = 0;	
        private int m_Avatar006KillOtherCount = 0;					
        /// <summary>
        /// Forced-crit counters. OneShoot arms 2 for Avatar_003, and SetState(RELOAD_STATE) arms 3
        /// for Avatar_005. HandleHitInfo spends one per non-crit, non-headshot hit, using the
        /// Avatar_005 counter first.
        /// </summary>
        private int m_Avatar003Next2TimesMustCritCount = 0;
        private int m_Avatar005ReloadNext3TimesMustCritCount = 0;
        /// <summary>
        /// Per-kill stacks added by KillOther, capped at 0.5 for walk speed and kept at or below
        /// 1.0 for damage. OnDead resets both.
        /// </summary>
        float m_snowmanWalkSpeedPerAdditive = 0f;
        float m_snowmanDamagePerAdditive = 0f;

        ////////////谷歌感恩节怪物装备属性////////////////
        private float m_PropsKongbumianrongDamagePerAdditive = 0;
        /// <summary>
        /// KillOther raises these by 0.05 and 0.01 per kill while one of its listed props is worn.
        /// HandleHitInfo and CalcCritProbability apply them, and OnDead zeroes them.
        /// </summary>
        private float m_PropsKongbumianrongCritPerAdditive = 0;

        /// <summary>
        /// Last result of the Clown kill roll, 0 to 2. CreatePropsBuff sends it with the prop
        /// effect.
        /// </summary>
        public int m_Prop_Clown_RandomValue = 0;
        /// <summary>
        /// Flat max HP bonuses stacked by KillOther, each capped at 350 and added in CalcMaxHp.
        /// OnDead zeroes them.
        /// </summary>
        private int m_Prop_Devil_MaxHpAdditive = 0;
        private int m_Prop_ChristmasTree_MaxHpAdditive = 0;

        /// <summary>
        /// The ghost and pirate kill buffs last 6 seconds from their start times, and DoLogic
        /// clears them. A start time of -1 means no buff is running.
        /// </summary>
        private bool m_bGhost = false;
        private float m_bGhostStartTime = -1;
        private bool m_bPirate = false;
        private float m_bPirateStartTime = -1;

        /// <summary>
        /// Set by Init for network-controlled players. Move then returns at once, so the transform
        /// only changes through other writers such as ReceivePlayerUpdatedInfo.
        /// </summary>
        private bool m_bMoveFromNetwork = false;
        /// <summary>
        /// Set while TransferToSpawnPoint runs, so a second call returns at once.
        /// </summary>
        private bool isDoPortal = false;

        private Dictionary<Props.enPropsType, PropsBuffScript> mDicPropsBuffInfo = new Dictionary<Props.enPropsType, PropsBuffScript>();

        ////////////武器集//////////////////
        protected List<Weapon> m_Weapons = null;
        protected Weapon m_Weapon;

        public Weapon GetWeapon()
        {
            return m_Weapon;
        }

        public List<Weapon> GetWeapons()
        {
            return m_Weapons;
        }

        /// <summary>
        /// Destroys the game objects of the current weapons and builds a fresh list from the infos.
        /// m_Weapon is left as it was; ChangeWeapon is what selects from the new list.
        /// </summary>
        public void SetWeapons(List<WeaponInfo> weapons)
        {
            // destroy self character weapons gameobjects
            if (m_Weapons != null && m_Weapons.Count > 0)
            {
                foreach (Weapon item in m_Weapons)
                {
                    GameObject.Destroy(item.GetGameObject());
                }
                m_Weapons.Clear();
                m_Weapons = null;
            }

            // create weapons
            m_Weapons = new List<Weapon>();
            foreach (WeaponInfo itemWeapon in weapons)
            {
                Weapon equip_weapon = WeaponBuilder.CreateWeapon(itemWeapon.category, itemWeapon.m_WeaponLevel);
                m_Weapons.Add(equip_weapon);
            }
        }
        
        
        /// <summary>
        /// maxHp comes from CalcMaxHp or SetMaxHp. The damage and heal paths clamp hp to between 0
        /// and maxHp, but the HP setter stores any value.
        /// </summary>
        protected float maxHp;
        protected float hp; // cur tick hp
        protected float guiHp; // show health value of gui

        /// <summary>
        /// Result of CalcWalkSpeed. The WalkSpeed property multiplies it again while the bomb is
        /// carried.
        /// </summary>
        protected float walkSpeed;

        /// <summary>
        /// m_LastHittedTime delays shield regeneration in CalcShieldSelfRestoreSpeed and is stamped
        /// whenever OnHit reaches shield or HP. m_LastStaminaLostTime is stamped by the Stamina
        /// setter on every drop.
        /// </summary>
        protected float m_LastHittedTime;
        protected float m_LastStaminaLostTime;
        // special talent effects
        protected bool m_bTalentZhiJueKills; // zhijue

        // extra data
        protected List<Talent> m_Talents = null;
        /// <summary>
        /// m_bFireSlowDown feeds CalcWalkSpeed. m_bInvincible makes OnHit return null before any
        /// roll or damage.
        /// </summary>
        protected bool m_bFireSlowDown;
        protected bool m_bInvincible;

        /// <summary>
        /// Common skills built by SetEquipSet in the equip set's order. GetSkillSlot reads indexes
        /// 2 and 3 as the first and second common slots.
        /// </summary>
        protected List<Skill> m_Skills;
        // individual skills are used after using button on UI, the effect of individual skills equals to 
        // that of common skills. processing of individual skills is different from that of common skills.
        protected List<Skill> m_IndividualSkills;

        // speed up skill effect
        protected GameObject m_SpeedUpObj;
        /// <summary>
        /// Created only for the master in network play, tinted by team. ShowRevivalEffect
        /// reactivates and replays it.
        /// </summary>
        protected GameObject m_ReviveEffect;
        

        #region For death match input

        // move direction with x, y, z. z is forward
        Vector3 m_MoveDirection = Vector3.zero;
        /// <summary>
        /// DoLogic copies this from the InputController. On copies without one,
        /// ReceivePlayerUpdatedInfo sets it instead.
        /// </summary>
        public Vector3 MoveDirection
        {
            get { return m_MoveDirection; }
            set { m_MoveDirection = value; }
        }

        // whether it's moving without just staying at the same position
        public bool IsMove
        {
            get {
                // Only x and z count, so a direction of (0, 1, 0) reports no movement.
                bool bRet = new Vector2(m_MoveDirection.x, m_MoveDirection.z) == Vector2.zero ? false : true;
                return bRet;
            }
        }

        //is fire
        private bool m_bIsFire = false;
        /// <summary>
        /// UseKnifeAttack sets it, and DoLogic clears it again about 0.1 s later through
        /// m_TempFireStartTime.
        /// </summary>
        public bool IsFire
        {
            get { return m_bIsFire; }set { m_bIsFire = value; }
        }

        //is using knife weapon, it's different from weapon type of weapon knife
        protected bool m_bUsingKnifeWeapon = false;
        public bool UsingKnifeWeapon { get { return m_bUsingKnifeWeapon; } set { m_bUsingKnifeWeapon = value; } }

        // pitch up and down angle of camera
        float m_CameraPitchAngle = 0.0f;
        public float CameraPitchAngle
        {
            get { return m_CameraPitchAngle; }
            set { m_CameraPitchAngle = value; }
        }
        /// <summary>
        /// -1 when idle. UseKnifeAttack stores Time.time, and DoLogic resets IsFire once more than
        /// 0.1 s has passed.
        /// </summary>
        public float m_TempFireStartTime = -1;
        #endregion

        public float WalkSpeed
        {
            get
            {
                // Bomb mode scales the cached speed on each read, so toggling carriedBomb takes
                // effect without recomputing walkSpeed.
                if (carriedBomb)
                    return walkSpeed * MiscData.BombModeBuff_Speed;
                else
                    return walkSpeed;
            }
        }

        /// <summary>
        /// Crit multiplier bonus used in HandleHitInfo as 1 + m_CritRatio + the target's extra
        /// factor. The default 1.25 gives 2.25 times damage. CalcCritRatio recomputes it.
        /// </summary>
        protected float m_CritRatio = 1.25f; // total crit ratio, value is for show
        /// <summary>
        /// Multiplies a base of 8.5 by one factor per source: fire slowdown, weapon, sprint,
        /// ZhiJue, avatar bonuses and each active speed buff. For example, a weapon factor of 0.1
        /// and a forward sprint give 8.5 * 1.1 * 1.5 = 14.025. The result only lasts until the next
        /// recompute.
        /// </summary>
        public void CalcWalkSpeed()
        {
            // base speed
            float speed = 8.5f;
            // speed with weapon
            float scale = 1.0f;

            float fSlowDown = ConfigManager.Instance().GetDataConfig().GetMiscConfigData().m_PlayerFireSlowDownPercent;
            // The configured percent is added to 1, so a configured value of -0.3 would give a
            // factor of 0.7.
            if (FireSlowDown)
                scale *= 1.0f + fSlowDown;

            // weapon item
            float fWeaponAdd = m_Weapon.GetWeaponInfo().attrMoveSpeedFac;

            // new avatar
            if (!Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_004, 2, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                // Avatar_004 special property 2 skips the weapon's move speed factor entirely,
                // whether that factor is positive or negative.
                scale *= 1.0f + fWeaponAdd;
            }
            
            // speed up
            float sprintBuff = 0.0f;
            Skill sprintSkill = GetSkill(Skill.enSkillType.Skill_Sprint);
            // Sprint gives a 0.5 bonus near one heading and 0.3 in every other direction. It only
            // applies while the sprint skill reports Started.
            if (sprintSkill != null && sprintSkill.Started)
            {
                float moveDirectionX = m_MoveDirection.x;
                float moveDirectionZ = m_MoveDirection.z;
                // Atan2 returns values in (-π, π]. Adding 2π when z is negative maps the angle
                // into [0, 2π), so the degree test below can use 0 to 360.
                float moveDirAngle = moveDirectionZ >= 0 ? Mathf.Atan2(moveDirectionZ, moveDirectionX) : Mathf.Atan2(moveDirectionZ, moveDirectionX) + Mathf.PI * 2.0f;
                float moveDirAngleEx = moveDirAngle * 180.0f / Mathf.PI;
                // The 0.5 bonus covers 24.5 degrees either side of the +x axis. Direction (1, 0,
                // 0.2) is about 11.3 degrees and gets 0.5, while (0, 0, 1) is 90 degrees and gets
                // 0.3. A zero direction gives Atan2(0, 0) = 0 and so 0.5.
                if ((moveDirAngleEx >= 0 && moveDirAngleEx <= 24.5f) || ((moveDirAngleEx >= 335.5f) && moveDirAngleEx <= 360.0f))
                    sprintBuff = 0.5f;
                else sprintBuff = 0.3f;
            }

            scale *= 1.0f + sprintBuff;
            
            // zhijue talent add walk speed
            float zhijueBonus = 0.0f;
            Talent talentZhiJue = GetTalent(Talent.enTalentType.enTalent_ZhiJue);
            // ZhiJue applies its value once KillOther has set the kill flag, and keeps applying it
            // until OnDead clears the flag.
            if (talentZhiJue != null && m_bTalentZhiJueKills) zhijueBonus = talentZhiJue.TalentValue;

            scale *= 1.0f + zhijueBonus;

            // avatar add walk speed
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_002, 2, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                // Avatar_002 special property 2 adds 10%, Avatar_011 special property 0 removes
                // 20%, and Avatar_011 special property 2 adds its per-kill snowman stack.
                scale *= 1.1f;
            }
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_011, 0, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                scale *= 0.8f;
            }
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_011, 2, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                scale *= 1.0f + m_snowmanWalkSpeedPerAdditive;
            }

            // Each active speed buff multiplies separately, so two 0.5 buffs give 1.5 * 1.5 =
            // 2.25. A -1 buff from OnIceGunFreeze gives a factor of 0, which stops the player.
            PlayerSpeedBuffManager component = playerObject.GetComponent<PlayerSpeedBuffManager>();
            if (component != null)
            {
                foreach (PlayerSpeedBuffManager.SpeedBuff buff in component.SpeedBuffs)
                {
                    scale *= 1.0f + buff.buffValue;
                }
            }

            // Result example: a weapon factor of 1.1 and a sideways sprint of 1.3 give 8.5 * 1.43
            // = 12.155.
            speed = speed * scale;
            walkSpeed = speed;
        }

        /// <summary>
        /// Only a change from the max HP buff manager triggers a recompute here. Changes from other
        /// managers are ignored.
        /// </summary>
        public void BuffChanged(MonoBehaviour manager)
        {
            if (manager is PlayerMaxHpAddBuffManager)
            {
                CalcMaxHp();
            }
        }

        /// <summary>
        /// Adds and initialises the speed buff manager on the player object the first time, then
        /// queues a buff stamped with Time.time. walkSpeed does not change until CalcWalkSpeed next
        /// runs. During DoLogic that happens for players that own a sprint skill.
        /// </summary>
        public void AddWalkSpeedBuff(float buff_value, float duration)
        {
            PlayerSpeedBuffManager component = playerObject.GetComponent<PlayerSpeedBuffManager>();
            if (component == null)
            {
                component = playerObject.AddComponent<PlayerSpeedBuffManager>();
                component.Init(this);
            }

            PlayerSpeedBuffManager.SpeedBuff buff = new PlayerSpeedBuffManager.SpeedBuff();
            buff.buffValue = buff_value;
            buff.interval = duration;
            buff.startTime = Time.time;

            component.AddBuff(buff);            
        }

        /// <summary>
        /// Same lazy-manager pattern for outgoing damage. HandleHitInfo multiplies the final damage
        /// by 1 + value for every buff in the manager.
        /// </summary>
        public void AddDamageBuff(float buff_value, float duration)
        {
            PlayerDamageBuffManager component = PlayerObject.GetComponent<PlayerDamageBuffManager>();
            if (component == null)
            {
                component = PlayerObject.AddComponent<PlayerDamageBuffManager>();
                component.Init(this);
            }

            PlayerDamageBuffManager.DamageBuff buff = new PlayerDamageBuffManager.DamageBuff();
            buff.buffValue = buff_value;
            buff.interval = duration;
            buff.startTime = Time.time;

            component.AddBuff(buff);
        }

        /// <summary>
        /// Damage avoid buffs multiply incoming damage in OnHit by 1 - value, clamped to between 0
        /// and 1, so a value of 0.8 leaves 20%.
        /// </summary>
        public void AddDamageAvoidBuff(float buff_value, float duration)
        {
            PlayerDamageAvoidBuffManager component = PlayerObject.GetComponent<PlayerDamageAvoidBuffManager>();
            if (component == null)
            {
                component = PlayerObject.AddComponent<PlayerDamageAvoidBuffManager>();
                component.Init(this);
            }

            PlayerDamageAvoidBuffManager.DamageAvoidBuff buff = new PlayerDamageAvoidBuffManager.DamageAvoidBuff();
            buff.buffValue = buff_value;
            buff.interval = duration;
            buff.startTime = Time.time;

            component.AddBuff(buff);
        }
        /// <summary>
        /// Unlike the other helpers, this recomputes max HP at once, because only CalcMaxHp reads
        /// these buffs. Current HP is not raised with it.
        /// </summary>
        public void AddMaxHpBuff(float buff_value, float duration)
        {
            PlayerMaxHpAddBuffManager component = PlayerObject.GetComponent<PlayerMaxHpAddBuffManager>();
            if (component == null)
            {
                component = PlayerObject.AddComponent<PlayerMaxHpAddBuffManager>();
                component.Init(this);
            }

            PlayerMaxHpAddBuffManager.MaxHpAddBuff buff = new PlayerMaxHpAddBuffManager.MaxHpAddBuff();
            buff.buffValue = buff_value;
            buff.interval = duration;
            buff.startTime = Time.time;

            component.AddBuff(buff);

            CalcMaxHp();
        }

        /////玩家军衔（星光属性）
        public uint Level { get { return GameApp.GetInstance().GetGameData().Level; } }

        protected float m_Stamina;
        protected float m_MaxStamina;
        protected bool m_bSpeedUpByStamina;
        /// <summary>
        /// Floors the new value at 0 but does not cap it at the maximum. LoadAvatar and Revival
        /// handle the upper bound.
        /// </summary>
        public float Stamina
        {
            get { return m_Stamina; }
            set
            {
                float oldStamina = m_Stamina;
                m_Stamina = value;
                if (m_Stamina < 0)
                    m_Stamina = 0;

                // The change is measured after the floor, so going from 5 to -10 counts as a loss
                // of 5.
                float staminaChange = m_Stamina - oldStamina;

                // suspended and drop to play dead
                if (playerState == PRETENDEDDEATH_STATE)
                {
                    // In PRETENDEDDEATH_STATE, JinXiangJiang scales only the measured change.
                    // Stored stamina is unaffected, but the HuoLiChongXian heal below shrinks by
                    // the same fraction.
                    Talent talentJinXiangJiang = GetTalent(Talent.enTalentType.enTalent_JinXiangJiang);
                    if (talentJinXiangJiang != null)
                        staminaChange *= 1.0f - talentJinXiangJiang.TalentValue;
                }

                // lost talent: active
                if (staminaChange < 0.0f)
                {
                    Talent talentHuoLiChongXian = GetTalent(Talent.enTalentType.enTalent_HuoLiChoneXian);
                    if (talentHuoLiChongXian != null)
                    {
                        // Converts lost stamina into HP. Losing 20 with a talent value of 0.5 adds
                        // 10 HP through the HP setter, which does not clamp.
                        float hp = -staminaChange * talentHuoLiChongXian.TalentValue;
                        HP = HP + hp;
                    }

                    m_LastStaminaLostTime = Time.time;
                }
                
            }
        }

        protected bool isRunning;

        /// <summary>
        /// -1 means no revival protection. Revival sets it to 0, DoLogic counts it up and sets it
        /// back to -1 after m_fRevivalInvincibleTime seconds. OnHit returns null while it is 0 or
        /// more.
        /// </summary>
        protected float m_fRevivalInvincibleTimer = -1.0f;
        protected float m_fRevivalInvincibleTime = 7.0f;

        /// <summary>
        /// Searches the common skills first, so a type that exists in both lists resolves to the
        /// common one. Returns null when neither list has the type.
        /// </summary>
        public Skill GetSkill(Skill.enSkillType type)
        {
            Skill skill = null;
            if (m_Skills != null)
                skill = m_Skills.Find(delegate(Skill skill_item)
                {
                    return skill_item.SkillType == type;
                });
            if (null == skill && null != m_IndividualSkills)
            {
                skill = m_IndividualSkills.Find(delegate(Skill skill_item)
                {
                    return skill_item.SkillType == type;
                });
            }
            return skill;
        }

        public List<Skill> GetAllSkills()
        {
            // Builds a new list with the common skills first. AddRange needs both lists to exist,
            // so this only works between SetEquipSet and Destroy.
            List<Skill> l = new List<Skill>();
            l.AddRange(m_Skills);
            l.AddRange(m_IndividualSkills);
            return l;
        }

        // only return common skills, excluding sprint, roll and 3 skills respectively used on L1, L2 button
        public int GetCommonSkillCount()
        {
            // Counts the skill types strictly between Skill_Roll and IndividualSkillStart, so it
            // depends on the order in which the enum declares its values.
            return m_Skills.Count(skill => skill.SkillType > Skill.enSkillType.Skill_Roll && skill.SkillType < Skill.enSkillType.IndividualSkillStart);
        }

        /// <summary>
        /// Maps a UI slot to a skill, or to null when the slot is empty. Common_First is
        /// m_Skills[2] unless the profession lets individual skill 0 replace it. Common_Second is
        /// m_Skills[3] only for players with no individual skill. Individual is individual skill 1.
        /// </summary>
        public Skill GetSkillSlot(Skill.enSkillSlot skillSlot)
        {
            Skill skill = null;
            if (skillSlot == Skill.enSkillSlot.Common_First)
            {
                // When the first individual skill replaces a common one, it takes the first slot
                // and the second slot stays empty.
                if (IsOwnIndividualSkill() && IsIndividualSkillReplaceCommonSkill())
                {
                    skill = m_IndividualSkills[0];
                }
                else
                {
                    if (m_Skills.Count >= 3)
                    {
                        skill = m_Skills[2];
                    }
                }
            }
            else if (skillSlot == Skill.enSkillSlot.Common_Second)
            {
                // Once any individual skill exists, m_Skills[3] is never shown. The second slot
                // holds individual skill 0 unless that skill already took the first slot.
                if (IsOwnIndividualSkill())
                {
                    if(!IsIndividualSkillReplaceCommonSkill())
                        skill = m_IndividualSkills[0];
                }
                else
                {
                    if (m_Skills.Count >= 4)
                    {
                        skill = m_Skills[3];
                    }
                }
            }
            else if (skillSlot == Skill.enSkillSlot.Individual)
            {
                if (IsOwnTwoIndividualSkills())
                {
                    skill = m_IndividualSkills[1];
                }
            }
            return skill;
        }

        /// <summary>
        /// For the master player with no input controller, it first restores the normal FOV and
        /// reattaches the UI input controller and the camera target. Then it starts the skill.
        /// Returns SkillStart's result, or false for an empty slot.
        /// </summary>
        public bool UseSkillSlot(Skill.enSkillSlot skillSlot)
        {
            bool bUsed = false;
            Skill skill = GetSkillSlot(skillSlot);
            if (null != skill)
            {
                if (GameApp.GetInstance().GetGameScene().IsMaster(this))
                {
                    if (this.InputController == null)
                    {
                        GameScene gameScene = GameApp.GetInstance().GetGameScene();
                        TPSSimpleCameraScript gameCamera = gameScene.GetCamera() as TPSSimpleCameraScript;
                        gameCamera.SetFOVType(TPSSimpleCameraScript.enTPSCameraFOVType.NormalFOVType);
                        if (this.InputController == null)
                        {
                            this.InputController = gameScene.GameUI.CurInputController;
                            gameCamera.SetTarget(this.GetTransform());
                            gameCamera.CameraRotation = Vector2.zero;
                        }
                    }
                }
                bUsed = SkillStart(skill.SkillType);
            }
            return bUsed;
        }

        public float GetSkillCDInterval(Skill.enSkillSlot skillSlot)
        {
            float t = 0.0f;
            Skill skill = GetSkillSlot(skillSlot);
            if (null != skill)
            {
                // An empty slot reports a cooldown of 0.
                t = skill.CDTimeInterval;
            }
            return t;
        }

        public bool CanUseSkillSlot(Skill.enSkillSlot skillSlot)
        {
            Skill skill = GetSkillSlot(skillSlot);
            if (null != skill)
            {
                // An empty slot can never be used, so the result is false.
                return skill.CanUse();
            }
            return false;
        }

        public bool IsOwnIndividualSkill()
        {
            // The two ownership checks are what GetSkillSlot uses to decide whether indexes 0 and
            // 1 of m_IndividualSkills exist.
            return m_IndividualSkills != null && m_IndividualSkills.Count > 0;
        }

        public bool IsOwnTwoIndividualSkills()
        {
            return m_IndividualSkills != null && m_IndividualSkills.Count > 1;
        }

        public bool IsIndividualSkillReplaceCommonSkill()
        {
            bool bReplaceCommon = false;
            // Read from the profession config for this avatar type. It is false when there is no
            // entry.
            Profession.ProfessionInfo info = ConfigManager.Instance().GetDataConfig().GetProfessionInfo(m_Avatar.AvtType);
            if (null != info)
            {
                bReplaceCommon = info.mbReplaceCommonSkill;
            }
            return bReplaceCommon;
        }

        // 是否正在使用隐身技能
        public bool IsUsingInvisible()
        {
            // Only common skills are checked; an invisibility skill held as an individual skill is
            // not seen here.
            foreach (Skill skill in m_Skills)
            {
                if (skill.SkillType == Skill.enSkillType.Skill_Invisible && skill.Started)
                {
                    return true;
                }
            }
            return false;
        }

        public GameObject SpeedUpObj
        {
            get { return m_SpeedUpObj; }
        }

        public Vector3 HitPoint { get; set; }

        public void Run() { isRunning = true; }
        public void StopRun() { isRunning = false; }

        // set the fsm state
        public void SetState(PlayerState state)
        {
            // Entering RELOAD_STATE notifies the callback. For Avatar_005 special property 6 it
            // also arms three forced crits, even when the player is already reloading.
            if (state == RELOAD_STATE)
            {
                if (m_playerCallBack != null)
                    m_playerCallBack.OnReload();

                if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_005, 6, m_Avatar.AvtType, m_Avatar.AvtLevel))
                    m_Avatar005ReloadNext3TimesMustCritCount = 3;
            }

            // The stored playerState is the value every reference comparison in this class reads,
            // and SwitchFSM in the base class receives the same object.
            playerState = state;
            SwitchFSM(state);
        }

        public PlayerState GetState()
        {
            return playerState;
        }

        public bool IsPlayingAnimation(string name)
        {
            return animation.IsPlaying(name);
        }

        public bool AnimationEnds(string name)
        {
            // Compares the clip's time with its length divided by its speed, so a 2-second clip at
            // speed 2 counts as ended once its time reaches 1.
            if (animation[name].time >= animation[name].length / animation[name].speed * 1.00f) return true;

            return false;
        }

        /// <summary>
        /// Sets the wrap mode and speed on the clip before playing. A fade time of zero or less
        /// plays at once; any other value cross-fades over that many seconds.
        /// </summary>
        public void Animate(string animationName, WrapMode wrapMode, float fadeTime = 0.3f, float animSpeed = 1.0f)
        {
            animation[animationName].wrapMode = wrapMode;

            animation[animationName].speed = animSpeed;

            if (fadeTime <= 0)
                animation.Play(animationName);
            else
                animation.CrossFade(animationName, fadeTime);
        }

        public void PlayAnim(string animationName, WrapMode wrapMode)
        {
            // Looks up the Animation component on every call instead of using the cached field.
            PlayerObject.GetComponent<Animation>()[animationName].wrapMode = wrapMode;
            PlayerObject.GetComponent<Animation>().Play(animationName);
        }

        public void AnimationPlay(string name, WrapMode wrapMode)
        {
            PlayerObject.GetComponent<Animation>()[name].wrapMode = wrapMode;
            PlayerObject.GetComponent<Animation>().Play(name);
        }

        public void AnimationStop(string name)
        {
            PlayerObject.GetComponent<Animation>().Stop(name);
        }

        public void AnimationStop()
        {
            PlayerObject.GetComponent<Animation>().Stop();
        }

        public void AnimationCrossFade(string name, WrapMode wrapMode, float fadeLength = 0.3f)
        {
            PlayerObject.GetComponent<Animation>()[name].wrapMode = wrapMode;
            PlayerObject.GetComponent<Animation>().CrossFade(name, fadeLength);
        }

        public void AnimationSpeedUp(string name, float factorSpeedUp)
        {
            PlayerObject.GetComponent<Animation>()[name].speed = factorSpeedUp;
        }

        public float AnimationLength(string name)
        {
            return PlayerObject.GetComponent<Animation>()[name].length;
        }

        /// <summary>
        /// Spawns the player from the prefab at the PlayerRespawn object and wires it for play.
        /// SetEquipSet must run first, because m_Avatar picks the animation controller and
        /// m_Weapons[0] becomes the starting weapon. Ends in IDLE_STATE after computing HP,
        /// stamina, shield, walk speed and headshot vulnerability.
        /// </summary>
        public void Init(GameObject goPlayerPrefab, string strPlayerObjName = "Player", bool bNetPlayer = false, bool bChangeEquip = false)
        {
            m_bIsNetControl = bNetPlayer;
            if (m_bIsNetControl)
            {
                SetMoveFromNetwork(true);
            }

            // FindGameObjectWithTag returns null when no object has the tag, so the scene needs a
            // PlayerRespawn object.
            GameObject respawn = GameObject.FindGameObjectWithTag("PlayerRespawn");
            respawnTrans = respawn.transform;

            playerObject = (GameObject)GameObject.Instantiate(goPlayerPrefab, respawn.transform.position, respawn.transform.rotation);
            playerObject.tag = "Player";

            // The animation controller is chosen by avatar type, so m_Avatar must already be set.
            animationController = PlayerAnimationControllerFactory.Create(m_Avatar.AvtType);
            animationController.Init(this);

            // animation callback script
            PlayerAnimEventCallBack script = playerObject.GetComponent<PlayerAnimEventCallBack>();
            // Reuses the prefab's callback component if it has one, and points it at this player
            // so animation events reach it.
            if (script == null)
            {
                script = playerObject.AddComponent<PlayerAnimEventCallBack>();
            }
            script.m_Player = this;

            // In network play, the local player takes its group and spawn slot from GameSetup and
            // moves to that spawn point. A network copy instead gets a distant look point and
            // fresh interpolation.
            if (GameApp.GetInstance().GetGameData().IsNetPlayMode)
            {
                if (!m_bIsNetControl)
                {
                    // set position base on the group and pos
                    m_iNGroupID = GameSetup.Instance.GetGroupId(0, true);
                    int posId = GameSetup.Instance.GetPosId(m_iNGroupID);
                    Transform trans = PlayerManager.Instance.GetPlayerSpawnPoint(GameApp.GetInstance().GetGameData().CurPlayMode, m_iNGroupID, posId, false, false);
                    playerObject.transform.position = trans.position;
                    playerObject.transform.rotation = trans.rotation;

                    // With a live connection, a first spawn requests the slot and registers this
                    // player's statistics. An equip change while alive only announces the new
                    // equip set and avatar type.
                    if (TNetManager.Instance().IsConnected)
                    {
                        // When equip is changed during being alive, there's no need of a position request especially when the position overlaps with other players.
                        if (!bChangeEquip)
                        {
                            GameSetup.Instance.ReqSpawnPlayer(posId);

                            // network player data statistics
                            NetworkGameData.NetworkPlayerStatistics pProfile = new NetworkGameData.NetworkPlayerStatistics();
                            pProfile.m_strName = TNetManager.Instance().Connection.Myself.Name;
                            pProfile.m_strDeviceId = GameApp.GetInstance().GetGameData().DeviceID;
                            pProfile.m_iNGroup = m_iNGroupID;
                            pProfile.m_avatarType = m_Avatar.AvtType;
                            GameApp.GetInstance().GetGameData().InitPlayerStatistics(TNetManager.Instance().Connection.Myself.Id, pProfile);
                        }
                        // Equip is changed during play, request other players change
                        else
                        {
                            string dataEquip = GameApp.GetInstance().GetGameData().CurrentEquipSet.DataToString();
                            GameSetup.Instance.ReqPlayerChangeEquip(dataEquip);
                            GameApp.GetInstance().GetGameData().ChangeNPlayerStatistics(TNetManager.Instance().Connection.Myself.Id, m_Avatar.AvtType);
                        }
                    }

                }
                else
                {
                    // Places the body look target 1000 units along the spawn facing.
                    BodyLoopPosition = playerObject.transform.position + playerObject.transform.forward * 1000;
                    // reset all way points
                    NetworkTransformInterpolation trans_int = playerObject.GetComponent(typeof(NetworkTransformInterpolation)) as NetworkTransformInterpolation;
                    if (trans_int != null)
                    {
                        // Drops any stale waypoints before receiving, so the copy does not replay
                        // old positions.
                        trans_int.ClearWaypoints();
                        trans_int.StartReceiving();
                    }
                }
            }
            // Creates the speed-up object and, for the master in network play, the team-coloured
            // revive effect; both are parented to playerObject.
            CreatePlayerSubEffectObjects();

            playerObject.name = strPlayerObjName;

            // These references must be cached before ChangeWeapon, which mounts the weapon under
            // playerTransform.
            playerTransform = playerObject.transform;
            gameCamera = GameApp.GetInstance().GetGameScene().GetCamera();
            charController = playerObject.GetComponent<CharacterController>();
            animation = playerObject.GetComponent<Animation>();
            collider = playerObject.GetComponent<Collider>();
            anim_ = playerObject.GetComponent<Animation>();

            // set current weapon
            Weapon weapon = m_Weapons[0];
            // Equips the first weapon in the list; an empty list throws on the index. ChangeWeapon
            // also recomputes max HP and speed and sets the idle state.
            ChangeWeapon(weapon);

            // load avatar
            LoadAvatar();

            // mount props
            MountProps();

            // attach specific object
            GameObject goMechanicalEye = GetPropsObject(Props.enPropsType.Prop_MechanicalEye);
            // Hands this player to the pet scripts of mounted props, so GetPropsObject only finds
            // them after MountProps.
            if (goMechanicalEye)
            {
                goMechanicalEye.GetComponent<MechanicalEyeScript>().OwnerPlayer = this;
            }
            GameObject goHalloweenPet = GetPropsObject(Props.enPropsType.Prop_HalloweenPet);
            if (goHalloweenPet)
            {
                goHalloweenPet.GetComponent<MechanicalEyeScript>().OwnerPlayer = this;
            }
            GameObject goChristmas2014Pet = GetPropsObject(Props.enPropsType.Prop_Christmas2014Pet);
            if (goChristmas2014Pet)
            {
                goChristmas2014Pet.GetComponent<Christmas2014PetScript>().Init(this);
            }

            // Maxima are computed before the current values are filled. HP goes through the
            // setter, while stamina and shield are written straight to their fields.
            CalcMaxHp();
            HP = maxHp;
            CalcMaxStamina();
            m_Stamina = GetMaxStamina();
            CalcMaxShield();
            m_Shield = m_MaxShield;
            CalcWalkSpeed();
            CalcBeCritFacPer();

            IDLE_STATE = new PlayerIdleState(this);
            RUN_STATE = new PlayerRunState(this);
            // Avatar_016 gets the _Protoss shoot, run-and-shoot and roll states, and every other
            // avatar the standard ones.
            if (m_Avatar.AvtType != Avatar.AvatarType.Avatar_016)
            {
                SHOOT_STATE = new PlayerShootState(this);
                RUNSHOOT_STATE = new PlayerRunAndShootState(this);
                ROLL_STATE = new PlayerRollState(this);
            } else
            {
                SHOOT_STATE = new PlayerShootState_Protoss(this);
                RUNSHOOT_STATE = new PlayerRunAndShootState_Protoss(this);
                ROLL_STATE = new PlayerRollState_Protoss(this);
            }
            GOTHIT_STATE = new PlayerGotHitState(this);
            HITBACK_STATE = new PlayerHitBackState(this);
            DEAD_STATE = new PlayerDeadState(this);
            FORCEIDLE_STATE = new PlayerForceIdleState(this);
            RELOAD_STATE = new PlayerReloadState(this);
            THROWGRENADE_STATE = new PlayerThrowGrenadeState(this);
            AUTOMATICFIRE_STATE = new PlayerAutomaticFireState(this);
            ADVANCINGSHIELDSTATE = new PlayerAdvancingShieldState(this);
            PRETENDEDDEATH_STATE = new PlayerPretendedDeathState(this);
            JUMPGROUNDSTATE = new PlayerJumpGroundState(this);
            SNOWMANSKILL_STATE = new PlayerSnowManSkillState(this);
            DOPORTAL_STATE = new PlayerDoPortalState(this);
            SPIN_STATE = new PlayerAvatar014SkillState(this);
            ASSASSINATE_STATE = new PlayerNinjaAssassinateState(this);
            FuChouTianShi_STATE = new PlayerFuChouTianShiState_Protoss(this);
            Halloween012FireSprintState = new PlayerHalloween012FireSprintState(this);
            Halloween012Skill2State = new PlayerHalloweenSkill2State(this);
            GingerManThrowGrenadeState = new PlayerGingerManThrowGrenadeState(this);
            GingerManSprintState = new PlayerGingerManSprintState(this);
            hunter_mask_state_ = new PlayerHunterMarkState(this);
            hunter_strafe_state_ = new PlayerHunterStrafeState(this);
            sniper_shield_state_ = new PlayerSniperShieldState(this);

            MoveDirection = Vector3.zero;
            IsFire = false;
            // The local player in any non-local mode publishes its starting HP and shield.
            if (!m_bIsNetControl)
            {
                if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Local)
                {
                    GameSetup.Instance.ReqSyncPlayerInfo2Value(GameSetup.NPlayerDataType.E_HP, this.HP, this.m_Shield);
                }
            }

            SetState(IDLE_STATE);
        }

        /// <summary>
        /// Reapplied on every weapon change. Idle01, Run01 and Fire01 are always split. _Knife adds
        /// Fire02 and _Protoss adds its jump and pre- and post-fire clips. The knife and protoss
        /// suffixes skip Reload01. Knock01, Push01 and Throw01_HandGun use no suffix.
        /// </summary>
        private void SetAnimationProperties(string weaponAnimationSuffix)
        {
            SplitBodyAnimation(weaponAnimationSuffix, "Idle01");
            SplitBodyAnimation(weaponAnimationSuffix, "Run01");
            SplitBodyAnimation(weaponAnimationSuffix, "Fire01");

            if (weaponAnimationSuffix == "_Knife")
            {
                SplitBodyAnimation(weaponAnimationSuffix, "Fire02");
            }
            if (weaponAnimationSuffix == "_Protoss")
            {
                SplitBodyAnimation(weaponAnimationSuffix, "PreFire01");
                SplitBodyAnimation(weaponAnimationSuffix, "SurFire01");
                SplitBodyAnimation(weaponAnimationSuffix, "JumpStar01");				
                SplitBodyAnimation(weaponAnimationSuffix, "JumpIdle01");
                SplitBodyAnimation(weaponAnimationSuffix, "JumpEnd01");
            }
            if (weaponAnimationSuffix != "_Knife" && weaponAnimationSuffix != "_Knife2" && weaponAnimationSuffix != "_Knife3" && weaponAnimationSuffix != "_Protoss")
            {
                SplitBodyAnimation(weaponAnimationSuffix, "Reload01");
            }
            SplitBodyAnimation(string.Empty, "Knock01");
            SplitBodyAnimation(string.Empty, "Push01");
            SplitBodyAnimation(string.Empty, "Throw01_HandGun");
            
        }

        /// <summary>
        /// Expects clips named animName + suffix + "_LowerBody" and "_UpperBody", such as
        /// "Fire02_Knife_LowerBody". The lower clip is limited to Bip01 on layer 0 and the upper
        /// clip to Bip01/UpBodyRotate on layer 2. The higher layer wins on the upper-body bones,
        /// while the legs keep the lower clip.
        /// </summary>
        public void SplitBodyAnimation(string weaponAnimationSuffix, string animName)
        {
            string strIdleAnimName = animName + weaponAnimationSuffix;
            //player run animation
            Transform lowerBody = playerObject.transform.Find("Bip01");
            string strIdleAnimNameLower = strIdleAnimName + "_LowerBody";
            playerObject.GetComponent<Animation>()[strIdleAnimNameLower].AddMixingTransform(lowerBody);
            playerObject.GetComponent<Animation>()[strIdleAnimNameLower].layer = 0;

            Transform upBody = playerObject.transform.Find("Bip01/UpBodyRotate");
            string strIdleAnimNameUpper = strIdleAnimName + "_UpperBody";
            playerObject.GetComponent<Animation>()[strIdleAnimNameUpper].AddMixingTransform(upBody);
            playerObject.GetComponent<Animation>()[strIdleAnimNameUpper].layer = 2;
        }

        //body turning according to weapon aim dir
        Vector3 m_v3BodyLookPosition = Vector3.zero;
        /// <summary>
        /// SetWeaponAimFarTarget writes it, and Init sets it for network copies.
        /// </summary>
        public Vector3 BodyLoopPosition
        {
            get { return m_v3BodyLookPosition; }
            set { m_v3BodyLookPosition = value; }
        }

        /// <summary>
        /// m_lastWeaponAimBodyLookPos is the aim point PitchRotate saw on its last networked call.
        /// m_v3LookPos is the smoothed point the upper body actually turns toward.
        /// </summary>
        Vector3 m_lastWeaponAimBodyLookPos = Vector3.zero;
        Vector3 m_v3LookPos = Vector3.zero;
        /// <summary>
        /// Moves the smoothed look point 30% of the way to the weapon's aim point on each call, so
        /// a gap of 10 units shrinks to 7. Then it rotates the upper body toward that point. In
        /// network modes it flags the transform sender only when the raw aim point changed since
        /// the last call.
        /// </summary>
        public void PitchRotate()
        {
            Vector3 v3AimTargetPos = GetWeapon().AimBodyLookPos;
            m_v3LookPos = Vector3.Lerp(m_v3LookPos, v3AimTargetPos,0.3f);

            UpdateUpBody(m_v3LookPos);

            if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Local)
            {
                NetworkTransformSender trans_sender = PlayerObject.GetComponent<NetworkTransformSender>();
                if (trans_sender != null && m_lastWeaponAimBodyLookPos != v3AimTargetPos)
                {
                    trans_sender.SetPlayerDataChanged(true);
                }
                m_lastWeaponAimBodyLookPos = GetWeapon().AimBodyLookPos;
            }
        }

        /// <summary>
        /// direction to looking for vertical
        /// </summary>
        public Vector3 Dir2D 
        { 
            get 
            {
                // y is zeroed but the vector is not normalised, so a tilted forward has a length
                // below 1.
                Vector3 vec = GetTransform().forward;
                vec.y = 0;
                return vec;
            } 
            set 
            {
                Vector3 vec = value;
                vec.y = 0;
                // A vertical input flattens to zero and is ignored, so the facing stays as it was.
                if (vec != Vector3.zero)
					GetTransform().forward = vec;
            }
        }

        /// <summary>
        /// Modify player upbody rotation, now rotate around x
        /// </summary>
        /// <param name="v3LookAtPos"></param>
        public void UpdateUpBody(Vector3 v3LookAtPos)
        {
            // Takes the angle from the flat facing to the target around the player's right axis
            // (Utils.AngleAroundAxis), negates it and adds 5 degrees. The result becomes the spine
            // bone's local z rotation on top of the base Euler(270, 90, 0). The same value is
            // stored as CameraPitchAngle.
            Vector3 v3ToTarget = v3LookAtPos - PlayerObject.transform.Find("Bip01/UpBodyRotate").position;
            v3ToTarget.Normalize();
            float x = 0;
            float z = -Utils.AngleAroundAxis(Dir2D, v3ToTarget, GetTransform().right) + 5;
            PlayerObject.transform.Find("Bip01/UpBodyRotate").localRotation = Quaternion.Euler(270, 90, 0) * Quaternion.Euler(new Vector3(x, 0, z));
            CameraPitchAngle = z;
        }

        public void ZoomOut(float deltaTime)
        {
            gameCamera.ZoomOut(deltaTime);
        }

        public void ChangeFireInterval(float value)
        {
            if (m_Weapon != null)
            {
                m_Weapon.SetFireIntervalTime(value);
            }
        }

        /// <summary>
        /// Starts and updates the weapon only while not fainted. deltaTime is not used.
        /// </summary>
        public void Fire(float deltaTime)
        {
            if (!bFaint)
            {
                m_Weapon.StartFire(true);
                m_Weapon.UpdateFire(true);
            }
        }

        public void StopFire()
        {
            m_Weapon.StopFire();
            m_Weapon.UpdateFire(true);
        }

        /// <summary>
        /// Runs one step in this order: input, weapon, state machine, skills, then the timers.
        /// Input is read before UpdateFSM so states see this step's MoveDirection and IsFire.
        /// Without an InputController those fields keep the values set by ReceivePlayerUpdatedInfo
        /// or UseKnifeAttack.
        /// </summary>
        public void DoLogic(float deltaTime)
        {
            // update input
            if (InputController != null)
            {
                InputController.Update(deltaTime);
                MoveDirection = InputController.MoveDirection;
                IsFire = InputController.IsFire;
                // CameraPitchAngle is taken from the camera here, but UpdateUpBody overwrites it
                // with the body angle whenever PitchRotate runs.
                CameraPitchAngle = gameCamera.GetCameraPitch();
            }

            // update weapon status
            if (m_Weapon != null)
            {
                m_Weapon.OnUpdate(deltaTime);
            }

            // The state machine runs after the input and weapon updates so it sees this step's
            // values.
            UpdateFSM(deltaTime);

            // update self and individual skills
            if (m_Skills != null)
            {
                foreach (Skill skill in m_Skills)
                {
                    skill.Update(deltaTime);
                }
            }
            if (m_IndividualSkills != null)
            {
                foreach (Skill skill in m_IndividualSkills)
                {
                    skill.Update(deltaTime);
                }
            }
            // When the revival protection ends, a player wearing both JingJu head and wing gets
            // two 5-second buffs. One is a damage buff of 1, which doubles outgoing damage in
            // HandleHitInfo; the other adds 300 max HP.
            if (m_fRevivalInvincibleTimer >= 0.0f)
            {
                m_fRevivalInvincibleTimer += deltaTime;
                if (m_fRevivalInvincibleTimer >= m_fRevivalInvincibleTime)
                {
                    m_fRevivalInvincibleTimer = -1.0f;
                    /////玩家可获得的属性奖励道具
                    if (m_Props.Contains(Props.enPropsType.Prop_JingJu_Head) &&
                        m_Props.Contains(Props.enPropsType.Prop_JingJu_Wing))
                    {
                        AddDamageBuff(1, 5.0f);
                        AddMaxHpBuff(300, 5.0f);
                    }
                }
            }

            //眩晕逻辑
            if (bFaint)
            {
                // The faint lasts faintTime seconds from SetFaint; setting Faint directly without
                // SetFaint keeps the old timer.
                faintTimer += deltaTime;
                if (faintTimer >= faintTime)
                {
                    bFaint = false;
                }
            }

            // temporary fire interval
            if (m_TempFireStartTime >= 0 && Time.time - m_TempFireStartTime > 0.1f)
            {
                // Ends the temporary fire request from UseKnifeAttack once more than 0.1 s has
                // passed, so the knife swings once instead of firing continuously.
                m_TempFireStartTime = -1;
                IsFire = false;
            }

            // auto stop damage avoid effect
            if (m_bDamageAvoidPerOfAvatar001 && Time.time - m_DamageAvoidPerOfAvatar001StartTime >= 3.0f)
                m_bDamageAvoidPerOfAvatar001 = false;

            // auto stop ghost buff
            if (m_bGhost && Time.time - m_bGhostStartTime >= 6.0f)
            {
                // The ghost and pirate kill buffs expire 6 seconds after KillOther started them.
                m_bGhost = false;
                m_bGhostStartTime = -1;
            }
            // auto stop pirate buff
            if (m_bPirate && Time.time - m_bPirateStartTime >= 6.0f)
            {
                m_bPirate = false;
                m_bPirateStartTime = -1;
            }

            // Shield regeneration and the speed refresh run only for living players. In network
            // play they also run only on the instance that owns this player, which then syncs the
            // result.
            if (this.HP > 0)
            {
                bool bProceedShield = false;
                if (GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.Local)
                {
                    bProceedShield = true;
                }
                else
                {
                    if (GameApp.GetInstance().GetGameScene().IsMaster(this))
                    {
                        bProceedShield = true;
                    }
                }

                if (bProceedShield)
                {
                    if (m_Shield < m_MaxShield)
                    {
                        // Regeneration only runs below the maximum, so a full shield skips the
                        // restore-speed recompute and the ShieldOn check.
                        UpdateShield(deltaTime);
                    }

                    UpdateWalkSpeed(deltaTime);
                }
            }

            // Hunter marks expire 15 seconds after they are set. Both the marked player and the
            // mark object above this player are cleared.
            if (mark_player_start_time_ > 0 && Time.time - mark_player_start_time_ > 15.0f)
            {
                mark_player_start_time_ = -1;
                marked_player_ = null;
            }

            if (mark_obj_start_time_ > 0 && Time.time - mark_obj_start_time_ > 15.0f)
            {
                mark_obj_start_time_ = -1;
                if (mark_obj_ != null)
                {
                    GameObject.Destroy(mark_obj_);
                }
            }
        }

        /// <summary>
        /// Stores the value as given. Damage and heal paths clamp afterwards, but the Stamina
        /// conversion and the ShaLu kill heal go through this setter without a clamp.
        /// </summary>
        public float HP
        {
            get { return hp; }
            set
            {
                hp = value;
            }
        }

        /// <summary>
        /// Scales an outgoing hit from this player in place. The multipliers are collected into
        /// damageFac and applied once, then each damage buff multiplies the result again. Along the
        /// way it decides crits and may set shieldIgnore, headShot and hitRateAdd, or replace the
        /// damage with 10000.
        /// </summary>
        public void HandleHitInfo(WeaponHitInfo weaponHitInfo)
        {
            float hpAdditive = 0;
            float damageFac = 1;

            //谷歌感恩节-怪物装备属性加成
            if (m_Props != null)
            {
                // Wearing any one of these props applies the per-kill damage stack built by
                // KillOther.
                if (m_Props.Contains(Props.enPropsType.Prop_KongBuMianRong) ||
                    m_Props.Contains(Props.enPropsType.Prop_HalloweenDayItem1) ||
                    m_Props.Contains(Props.enPropsType.Prop_HalloweenDayItem5) ||
                    m_Props.Contains(Props.enPropsType.Prop_HalloweenDayItem6) ||
                    m_Props.Contains(Props.enPropsType.Prop_HalloweenDayItem7) ||
                    m_Props.Contains(Props.enPropsType.Prop_AntlerHeaddress1) ||
                    m_Props.Contains(Props.enPropsType.Prop_AntlerHeaddress2) ||
                    m_Props.Contains(Props.enPropsType.Prop_AntlerHeaddress3) ||
                    m_Props.Contains(Props.enPropsType.Prop_ChristmasHat1) ||
                    m_Props.Contains(Props.enPropsType.Prop_ChristmasHat2) ||
                    m_Props.Contains(Props.enPropsType.Prop_ChristmasHat3) ||
                    m_Props.Contains(Props.enPropsType.Prop_FunnyHat1) ||
                    m_Props.Contains(Props.enPropsType.Prop_FunnyHat2) ||
                    m_Props.Contains(Props.enPropsType.Prop_FunnyHat3) ||
                    m_Props.Contains(Props.enPropsType.Prop_Clown_Head) ||
                    m_Props.Contains(Props.enPropsType.Prop_Devil_Head) ||
                    m_Props.Contains(Props.enPropsType.Prop_Ghost_Head) ||
                    m_Props.Contains(Props.enPropsType.Prop_Pirate_Head) ||
                    m_Props.Contains(Props.enPropsType.Prop_ChristmasSnowMan_Head))
                {
                    damageFac *= 1.0f + m_PropsKongbumianrongDamagePerAdditive;
                }
            }

            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_011, 4, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                damageFac *= 1.0f + m_snowmanDamagePerAdditive;
            }

            // A headshot gets a random multiplier from 1.25 to 1.75 and skips all of the crit
            // logic below.
            if (weaponHitInfo.headShot)
            {
                damageFac *= UnityEngine.Random.Range(1.25f, 1.75f);
            }
            else
            {
                // Refreshes m_CritProbability from the current weapon, talents and stacks before
                // rolling.
                CalcCritProbability();

                if (!weaponHitInfo.crit)
                {
                    // A hit that is already flagged as a crit is not multiplied here. Otherwise
                    // forced crits are spent first, then a random roll decides. Each crit
                    // multiplies by 1 + m_CritRatio + the target's extra factor, for example 1 +
                    // 1.25 + 0.1 = 2.35.
                    if (m_Avatar005ReloadNext3TimesMustCritCount > 0)
                    {
                        m_Avatar005ReloadNext3TimesMustCritCount--;
                        weaponHitInfo.crit = true;
                        damageFac *= (1.0f + m_CritRatio + weaponHitInfo.targetBeCritFacPer);
                    }
                    else if (m_Avatar003Next2TimesMustCritCount > 0)
                    {
                        m_Avatar003Next2TimesMustCritCount--;
                        weaponHitInfo.crit = true;
                        damageFac *= (1.0f + m_CritRatio + weaponHitInfo.targetBeCritFacPer);
                    }
                    else if (m_CritProbability > 0 && UnityEngine.Random.Range(0f, 1f) < m_CritProbability)
                    {
                        weaponHitInfo.crit = true;
                        damageFac *= (1.0f + m_CritRatio + weaponHitInfo.targetBeCritFacPer);
                    }
                }

                // Weapon_103 adds its own 20% crit chance and multiplies any crit by a further
                // 2.5. A crit already rolled above therefore totals 2.25 * 2.5 = 5.625 with the
                // default ratio.
                if (weaponHitInfo.weaponCategory == WeaponCategory.Weapon_103)
                {
                    if (UnityEngine.Random.Range(0, 1f) < 0.2f)
                    {
                        weaponHitInfo.crit = true;
                    }

                    if (weaponHitInfo.crit)
                    {
                        damageFac *= 2.5f;
                    }
                }
            }

            /////当盾量为0时造成的伤害提高
            if (m_Shield <= 0)
            {
                // PoFuChengZhou raises this player's damage only while its own shield is at 0.
                Talent talentPoFuChengZhou = GetTalent(Talent.enTalentType.enTalent_PoFuChengZhou);
                if (talentPoFuChengZhou != null)
                    damageFac *= 1.0f + talentPoFuChengZhou.TalentValue;
            }

            /////Avatar装备属性提升伤害
            //霰弹枪、火箭筒增伤
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_004, 6, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                if (weaponHitInfo.weaponType == WeaponType.Shotgun || weaponHitInfo.weaponType == WeaponType.Rocket || weaponHitInfo.weaponCategory == WeaponCategory.Weapon_053)
                    damageFac *= 1.2f;
            }

            //火力全开-伤害增幅
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_005, 2, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                damageFac *= 1.2f;
            }

            // shield ignore chance
            if (!weaponHitInfo.shieldIgnore)
            {
                // If the hit does not already ignore shields, ChuanJiaDan rolls its value to let
                // it bypass the target's shield in OnHit. Avatar_005 special property 4 adds 0.1
                // to that chance.
                Talent talent = GetTalent(Talent.enTalentType.enTalent_ChuanJiaDan);
                if (talent != null)
                {
                    float ignoreRate = talent.TalentValue;
                    // wudi star
                    if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_005, 4, m_Avatar.AvtType, m_Avatar.AvtLevel))
                        ignoreRate += 0.1f;

                    if (UnityEngine.Random.Range(0, 1.0f) < ignoreRate)
                        weaponHitInfo.shieldIgnore = true;    
                }
            }

            // ci sha
            Talent talentCishaKillOneSecKill = GetTalent(Talent.enTalentType.enTalent_CiSha);
            // With CiSha and a knife, a 30% roll sets the damage to 10000 if the sprint ended no
            // more than the talent value in seconds ago. The multipliers below still scale that
            // 10000.
            if (talentCishaKillOneSecKill != null && m_Weapon.GetWeaponType() == WeaponType.Knife)
            {
                float fRate = 0.3f;
                if (UnityEngine.Random.Range(0, 1.0f) < fRate)
                {
                    Skill sprintSkill = GetSkill(Skill.enSkillType.Skill_Sprint);
                    if (sprintSkill != null && Time.time - ((SkillSprint)sprintSkill).SprintEndTime <= talentCishaKillOneSecKill.TalentValue)
                        weaponHitInfo.damage = 10000;
                }
            }

            ////近战武器增伤
            if (m_Weapon.GetWeaponType() == WeaponType.Knife && Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_006, 6, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                // Avatar_006 special property 6 multiplies knife damage by 3.25.
                damageFac *= 3.25f;
            }

            ////【爆位弹丸】属性击中敌人后增加该属性单位持续时间内【爆头率】
            /////击中敌人后增加自身爆头率
            if (!weaponHitInfo.headShot && Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_005, 6, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                // Avatar_005 special property 6 sets the headShot flag only after the headshot
                // multiplier was decided. This hit therefore took the crit path above, and only
                // the target sees it as a headshot.
                weaponHitInfo.headShot = true;
            }

            ///武士（暴怒属性）
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_006, 2, m_Avatar.AvtType, m_Avatar.AvtLevel))
                damageFac *= 1.0f + m_Avatar006DamageAdditivePer;

            if (carriedBomb)
                damageFac *= MiscData.BombModeBuff_Damage;

            //公会奖励：攻击力增加
            if (GameApp.GetInstance().GetGameData().CheckGuildReward(Guild.GuildReward.AttackDamageAdd))
            {
                // Guild and newbie factors: levels 1 to 5 use one configured buff, and any other
                // level up to 8 uses the second.
                damageFac *= 1.05f;
            }

            //新手玩家buff值
            if (GameApp.GetInstance().GetGameData().Level >= 1 && GameApp.GetInstance().GetGameData().Level <= 5)
            {
                damageFac *= 1 + ConfigManager.Instance().GetDataConfig().GetMiscConfigData().m_NewbiePlayerLv1_5BuffValue;
            }
            else if (GameApp.GetInstance().GetGameData().Level <= 8)
            {
                damageFac *= 1 + ConfigManager.Instance().GetDataConfig().GetMiscConfigData().m_NewbiePlayerLv6_8BuffValue;
            }

            //原始伤害=(原始伤害+道具单独增加的加细节点)*道具整体增加的乘细节点 
            weaponHitInfo.damage += hpAdditive;
            weaponHitInfo.damage *= damageFac;

            /////玩家可获得的属性奖励道具（Ghost-PVE模式）
            if (Get_bGhost)
            {
                // While the Ghost bonus is active, this player's own hp rises by the scaled
                // damage, before damage buffs and without a clamp to maxHp.
                hp += weaponHitInfo.damage;
            }
            
            // Damage buffs multiply after everything else, one at a time, so two 0.5 buffs turn
            // 100 into 225.
            PlayerDamageBuffManager component = playerObject.GetComponent<PlayerDamageBuffManager>();
            if (component != null)
            {
                foreach (PlayerDamageBuffManager.DamageBuff buff in component.DamageBuffs)
                {
                    weaponHitInfo.damage *= 1.0f + buff.buffValue;
                }
            }

            //记录玩家攻击命中率（4-攻击命中率增强公会奖励）
            if (GameApp.GetInstance().GetGameScene().IsMaster(this))
            {
                // The target's OnHit adds hitRateAdd to its dodge coefficient, so this guild
                // reward lowers the target's miss chance by about 5 points.
                if (GameApp.GetInstance().GetGameData().CheckGuildReward(Guild.GuildReward.HitRateAdd))
                {
                    weaponHitInfo.hitRateAdd = 0.05f;
                }
            }
        }
        /// <summary>
        /// Acts only when this object is the master. When a hit carries a weapon, Avatar_014
        /// special property 4 heals 20% of its damage, rounded, so 137 damage heals 27.
        /// </summary>
        private void OnCreateDamage(WeaponHitInfo weaponHitInfo)
        {
            if (!GameApp.GetInstance().GetGameScene().IsMaster(this))
                return;

            if (weaponHitInfo.weaponCategory != WeaponCategory.NoWeapon)
            {
                /////火箭兽神装属性
                if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_014, 4, m_Avatar.AvtType, m_Avatar.AvtLevel))
                {
                    float hp_inc = weaponHitInfo.damage * 0.2f;
                    GetHealed(Mathf.RoundToInt(hp_inc));
                }
            }
        }

        public UnityEngine.CharacterController GetCharacterController() 
        {
            return charController;
        }

        public void Move(Vector3 motion)
        {
            // Network-driven players and fainted players do not move; the motion is dropped rather
            // than queued.
            if (m_bMoveFromNetwork)
                return;

            if (!bFaint && charController != null)
                charController.Move(motion);
        }

        public void SetMoveFromNetwork(bool bMove)
        {
            m_bMoveFromNetwork = bMove;
        }
        
        public GameObject PlayerObject
        {
            get { return playerObject; }
        }


        /// <summary>
        /// Applies an incoming hit to this player. It returns a PlayerHitProperty only on a network
        /// copy that is not the master and not dead. Every other path returns null, including one
        /// where full damage was applied, so a null result does not mean the hit was ignored.
        /// </summary>
        public PlayerHitProperty OnHit(WeaponHitInfo weaponHitInfo, int NAttackerID = -1)
        {
            PlayerHitProperty playerHitProperty = new PlayerHitProperty();
            playerHitProperty.m_weaponCat = weaponHitInfo.weaponCategory;
            playerHitProperty.m_bHitBeyondInvisible = false;

            PlayerDeadProperty killProperty = new PlayerDeadProperty();
            // The kill record carries this connection's id and the attacker id only in network
            // modes with a connection.
            if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Local && TNetManager.Instance().Connection != null)
            {
                killProperty.m_iNetID = TNetManager.Instance().Connection.Myself.Id;
                killProperty.m_AttackerID = NAttackerID;
            }
            killProperty.m_weaponCat = weaponHitInfo.weaponCategory;

            // The invincibility checks come after the result objects are built but before any
            // random roll, counter or state change.
            if (m_fRevivalInvincibleTimer >= 0)
            {
                return null;
            }
            if (Invincible)
            {
                return null;
            }

            if (playerState == SNOWMANSKILL_STATE) return null;
            if (playerState == FuChouTianShi_STATE && ((PlayerFuChouTianShiState_Protoss)playerState).IsInvincible()) return null;

            bool bMiss = false;
            //////闪避概率
            float dodgeCoefficient = 1;
            // The dodge coefficient is the chance to be hit. FengXiWu and Avatar_002 special
            // property 6 lower it, while Weapon_013 and the attacker's hitRateAdd raise it.
            Talent talentFengXiWu = GetTalent(Talent.enTalentType.enTalent_FengXiWu);
            if(talentFengXiWu!=null)
                dodgeCoefficient -= talentFengXiWu.TalentValue;

            // sudden star
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_002, 6, m_Avatar.AvtType, m_Avatar.AvtLevel))
                dodgeCoefficient -= 0.2f;
            
            // special skill evade bonus: Skill_Avatar013 Aviation Officer
            if (weaponHitInfo.weaponCategory == WeaponCategory.Weapon_013)
                dodgeCoefficient += 0.2f;

            dodgeCoefficient += weaponHitInfo.hitRateAdd;

            //公会奖励：闪避率降低
            if (GameApp.GetInstance().GetGameData().CheckGuildReward(Guild.GuildReward.EvasionAdd))
            {
                dodgeCoefficient -= 0.05f;
            }

            // Random.Range(0, 100) with ints yields 0 to 99, and the hit misses when the roll
            // exceeds 100 times the coefficient. At 0.8, rolls 81 to 99 miss, a 19% dodge. A
            // coefficient of 1 or more never misses.
            if (UnityEngine.Random.Range(0, 100) > 100.0f * dodgeCoefficient)
            {
                bMiss = true;
            }

            if (!bMiss)
            {
                float defenceCoefficient = 1.0f;
                //假死金翔浆
                if(playerState == PRETENDEDDEATH_STATE)
                {
                    Talent talentJinXiangJiang = GetTalent(Talent.enTalentType.enTalent_JinXiangJiang);
                    if (talentJinXiangJiang != null)
                    {
                        // JinXiangJiang reduces damage in PRETENDEDDEATH_STATE by 0.3 plus 0.05
                        // per talent level up to level 5. Level 3 keeps 1 - 0.45 = 0.55 of the
                        // damage, and levels outside 1 to 5 use only the 0.3 base.
                        float fBase = 0.3f;
                        float[] fAdds = { 0.05f, 0.1f, 0.15f, 0.2f, 0.25f };
                        float fAdd = 0;
                        if (talentJinXiangJiang.TalentLevel >= 1 && talentJinXiangJiang.TalentLevel <= fAdds.Length)
                            fAdd = fAdds[(int)talentJinXiangJiang.TalentLevel - 1];
                        defenceCoefficient *= (Mathf.Clamp01(1.0f - (fBase + fAdd)));
                    }
                }
                //皮糙肉厚
                Talent talentPiCaoRouHou = GetTalent(Talent.enTalentType.enTalent_PiCaoRouHou);
                if (talentPiCaoRouHou != null)
                {
                    // Each reduction is clamped to between 0 and 1 before it multiplies, so a
                    // talent value above 1 cannot turn damage negative.
                    defenceCoefficient *= Mathf.Clamp01(1.0f - talentPiCaoRouHou.TalentValue);
                }

                // quick avatar effect for crit 
                if (weaponHitInfo.crit && Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_001, 2, m_Avatar.AvtType, m_Avatar.AvtLevel))
                {
                    defenceCoefficient *= Mathf.Clamp01(0.8f);
                }

                // quick avatar effect for head shoot
                if (weaponHitInfo.headShot && Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_001, 4, m_Avatar.AvtType, m_Avatar.AvtLevel))
                {
                    defenceCoefficient *= Mathf.Clamp01(0.8f);
                }

                // fanshang avatar effect
                if (m_bDamageAvoidPerOfAvatar001)
                {
                    // An open Avatar_001 avoid window keeps 20% of the damage. Without one,
                    // Avatar_001 special property 6 has a 10% chance to open a 3-second window,
                    // which only takes effect from the next hit.
                    defenceCoefficient *= Mathf.Clamp01(1.0f - 0.8f);
                }
                else if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_001, 6, m_Avatar.AvtType, m_Avatar.AvtLevel) && !m_bDamageAvoidPerOfAvatar001)
                {
                    if (UnityEngine.Random.Range(0, 1.0f) < 0.1f)
                    {
                        m_bDamageAvoidPerOfAvatar001 = true;
                        m_DamageAvoidPerOfAvatar001StartTime = Time.time;
                    }
                }

                ////------------飞行隐身技能属性效果：受到伤害减低
                Skill skillInvisible = GetSkill(Skill.enSkillType.Skill_Invisible);
                if(skillInvisible!=null && skillInvisible.Started)
                {
                    // An active invisibility skill keeps 30% of the damage and marks the result as
                    // a hit through invisibility.
                    defenceCoefficient *= Mathf.Clamp01(0.3f);
                    playerHitProperty.m_bHitBeyondInvisible = true;
                }

                // buff effect
                PlayerDamageAvoidBuffManager component = playerObject.GetComponent<PlayerDamageAvoidBuffManager>();
                if (component != null)
                {
                    foreach (PlayerDamageAvoidBuffManager.DamageAvoidBuff buff in component.Buffs)
                    {
                        defenceCoefficient *= Mathf.Clamp01(1.0f - buff.buffValue);
                    }
                }
                
                // The coefficient is clamped to between 0 and 1 before the Avatar_006 bonus is
                // added.
                defenceCoefficient = Mathf.Clamp01(defenceCoefficient);

#region 【武士】激励属性：被攻击一次后，伤害减免增加2%

                // The Avatar_006 bonus is added to the coefficient instead of multiplied. After 5
                // earlier hits, a coefficient of 0.5 becomes 0.6. It checks the avatar type
                // itself, not a special property.
                float fBeHitBonusPer = 0; // 【武士】激励属性：被攻击一次后，伤害减免增加2%
                if (m_Avatar.AvtType == Avatar.AvatarType.Avatar_006)
                {
                    fBeHitBonusPer += m_Avatar006BeHitCount * 0.02f;
                    m_Avatar006BeHitCount++;
                }
#endregion

                float hp = weaponHitInfo.damage;
                //actualy damage
                hp = hp * (defenceCoefficient + fBeHitBonusPer);
                // Any hit that passes dodge deals at least 1.
                if (hp <= 1.0f)
                    hp = 1.0f;


                playerHitProperty.m_Damage = hp;
                playerHitProperty.m_bCrit = weaponHitInfo.crit;
                playerHitProperty.m_bHeadShot = weaponHitInfo.headShot;

                // below are death match processing
                // 【玩家可获得的属性奖励道具（Ghost-pvp）】
                if (BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode != BrariVex.GamePlayMode.Local && HP > 0 && Get_bGhost)
                {
                    // In network play with Ghost active, a copy that is not the master heals the
                    // scene's local player by the final damage.
                    if (!GameApp.GetInstance().GetGameScene().IsMaster(this))
                    {
                        float fBeHitBonusPerGhostProperty = playerHitProperty.m_Damage;//被攻击后玩家的伤害增加量，为玩家本身所承受伤害的100%
                        GameApp.GetInstance().GetGameScene().GetPlayer().GetHealed(Mathf.RoundToInt(fBeHitBonusPerGhostProperty));
                    }
                    else
                    {
                        fBeHitBonusPer = 0.5f;
                    }
                }

                if (GameApp.GetInstance().GetGameData().IsNetPlayMode)
                {
                    // A network copy of another player subtracts nothing here and returns the
                    // result. On the master, hits that arrive after death are dropped.
                    if (!GameApp.GetInstance().GetGameScene().IsMaster(this))
                    {
                        if (DEAD_STATE != playerState)
                        {
                            return playerHitProperty;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        if (this.HP <= 0 || DEAD_STATE == playerState)
                            return null;
                    }
                }

                // Weapon_014 queues a damage-over-time entry: 20% of the final damage, interval 1,
                // 2 times, with the hit and attacker id. The manager is created on first use, and
                // OnDotDamage takes such entries.
                if (playerHitProperty.m_weaponCat == WeaponCategory.Weapon_014)
                {
                    PlayerDotDamageManager component2 = playerObject.GetComponent<PlayerDotDamageManager>();
                    if (component2 == null)
                    {
                        component2 = playerObject.AddComponent<PlayerDotDamageManager>();
                        component2.Init(this);
                    }

                    PlayerDotDamageManager.DotDamage buff = new PlayerDotDamageManager.DotDamage();
                    buff.damage = hp * 0.2f;
                    buff.startTime = Time.time;
                    buff.interval = 1.0f;
                    buff.times = 2;
                    buff.weaponHitInfo = weaponHitInfo;
                    buff.attackerID = NAttackerID;

                    component2.AddBuff(buff);
                }

                // hp decrease
                bool bDamageInShieldPhase = false;
                bool bHitted = false;

                // The shield takes damage first unless the hit ignores shields. Any hit that
                // reaches it counts as a landed hit and stamps the time that delays regeneration.
                if (!weaponHitInfo.shieldIgnore && m_Shield > 0)
                {
                    bDamageInShieldPhase = true;
                    bHitted = true;
                    m_LastHittedTime = Time.time;
                    ///// Avatar装备属性提升护盾最大值
                    if (m_Avatar.AvtType == Avatar.AvatarType.Avatar_008)
                    {
                        // For Avatar_008, each shielded hit shrinks max shield by 2%, so 200
                        // becomes 196 and then 192.08. The current shield is capped at the new
                        // maximum.
                        m_MaxShield *= 0.98f;
                        m_Shield = Mathf.Min(m_Shield, m_MaxShield);
                    }

                    //被攻击对攻击者的伤害反弹
                    if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_008, 6, m_Avatar.AvtType, m_Avatar.AvtLevel))
                    {
                        // Avatar_008 special property 6 sends 30% of the post-defence damage back
                        // to the attacker, computed before the Weapon_013 bonus. The hit is built
                        // from this player's weapon and goes through NPlayerOnHitted on the
                        // attacker's object.
                        WeaponHitInfo info = new WeaponHitInfo();
                        info.weaponCategory = m_Weapon.GetWeaponCategory();
                        info.weaponLevel = m_Weapon.GetWeaponInfo().m_WeaponLevel;
                        info.weaponType = m_Weapon.GetWeaponType();
                        info.damage = hp * 0.3f;
                        info.headShot = false;
                        info.hitDir = Vector3.zero;

                        info.hitBackType = m_Weapon.GetWeaponInfo().m_HitBackType;
                        info.hitBackDistance = m_Weapon.GetWeaponInfo().GetHitBackDistance();

                        Player playerAttacker = PlayerManager.Instance.GetRecipient(NAttackerID);
                        if (null != playerAttacker)
                            playerAttacker.NPlayerOnHitted(info);
                    }

                    //为追踪箭属性增加伤害数值
                    if (playerHitProperty.m_weaponCat == WeaponCategory.Weapon_013)
                    {
                        // Weapon_013 damage rises by 30% only while a shield is up. The raised
                        // amount carries into HP if it breaks the shield.
                        hp = hp * 1.3f;
                    }

                    // Damage below the shield is fully absorbed. Damage equal to or above it
                    // breaks the shield and carries over, so 120 against a shield of 50 leaves 70
                    // for HP.
                    if (hp < m_Shield)
                    {
                        m_Shield = m_Shield - hp;
                        hp = 0;

                        SceneHitParticleManager.Instance().CreateFullScreenHitParticle(SceneHitParticleManager.enFullScreenHitParticleType.BeHit_WithShield);
                    }
                    else
                    {
                        hp = hp - m_Shield;
                        m_Shield = 0;

                        // A broken shield plays its effect, may slow Avatar_013 for 3 seconds by a
                        // 0.4 speed buff, and tells other players when this is the master.
                        ShieldBroken();

                        ////降低移动速度持续3秒
                        if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_013, 4, m_Avatar.AvtType, m_Avatar.AvtLevel))
                            AddWalkSpeedBuff(0.4f, 3);

                        if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Local && GameApp.GetInstance().GetGameScene().IsMaster(this))
                            GameSetup.Instance.ReqSyncPlayerInfo2Value(GameSetup.NPlayerDataType.E_ShieldBroken, 0, 0);
                    }
                }

                m_HitBackType = weaponHitInfo.hitBackType;
                m_HitBackDir = weaponHitInfo.hitDir;
                m_HitBackDistance = weaponHitInfo.hitBackDistance;

                if (hp > 0)// shield broken, touch target's blood
                {
                    // HP is truncated to a whole number and clamped, so 99.7 - 0.5 = 99.2 becomes
                    // 99.
                    HP = HP - hp;
                    HP = (int)HP;
                    HP = Mathf.Clamp(HP, 0, maxHp);
                    // below are death match processing
                    if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Local && HP <= 0 && NAttackerID != -1)
                    {
                        // Death statistics are sent only in network play and only when the
                        // attacker is known. m_bDeadOnShield reads the shield after absorption,
                        // and m_bSeckill marks raw damage above 1000, which the CiSha value of
                        // 10000 exceeds.
                        killProperty.m_bCrit = weaponHitInfo.crit;
                        killProperty.m_bHeadShot = weaponHitInfo.headShot;
                        killProperty.m_bDeadOnShield = m_Shield > 0 ? true : false;
                        killProperty.m_bSeckill = weaponHitInfo.damage > 1000 ? true : false;

                        killProperty.hitBackType = weaponHitInfo.hitBackType;
                        killProperty.hitDir = weaponHitInfo.hitDir;
                        killProperty.hitBackDistance = weaponHitInfo.hitBackDistance;

                        GameSetup.Instance.BattleStatisticsOfDeath(NAttackerID, killProperty);
                    }

                    bHitted = true;
                    m_LastHittedTime = Time.time;

                    if (!bDamageInShieldPhase)
                    {
                        SceneHitParticleManager.Instance().CreateFullScreenHitParticle(SceneHitParticleManager.enFullScreenHitParticleType.BeHit_NoShield);
                    }
                }

                // Any hit that touched shield or HP is synced in network play. It also adds the
                // Avatar_006 rage stack and shakes the camera by hit-back type.
                if (bHitted)
                {
                    //  death match
                    if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Local)
                    {
                        GameSetup.Instance.ReqSyncPlayerInfo2Value(GameSetup.NPlayerDataType.E_HP, this.HP, this.m_Shield);
                    }
                    
                    if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_006, 2, m_Avatar.AvtType, m_Avatar.AvtLevel))
                        m_Avatar006DamageAdditivePer += 0.05f;

                    if (weaponHitInfo.hitBackType == WeaponHitInfo.enHitBackType.HitBack_Normal)
                        ((TPSSimpleCameraScript)gameCamera).HittedRotate();
                    else if (weaponHitInfo.hitBackType == WeaponHitInfo.enHitBackType.HitBack_Explode)
                        ((TPSSimpleCameraScript)gameCamera).ExplodeRotate();

                    if (HP > 0) // status effect
                    {
                        // A living player hit by Weapon_009 is frozen when the hit carries a
                        // positive speed debuff. Otherwise it gets a speed buff of that
                        // non-positive value for the configured duration.
                        if (weaponHitInfo.weaponCategory == WeaponCategory.Weapon_009)
                        {
                            float fSpeedDebuff = weaponHitInfo.iceGunSpeedDebuff;
                            if (fSpeedDebuff > 0)
                            {
                                OnIceGunFreeze(true);
                                GameSetup.Instance.ReqSyncPlayerData(GameSetup.NPlayerDataType.E_IceGun_FreezeResult); // notify other players that player is freezed
                            }
                            else
                            {
                                float duration = ConfigManager.Instance().GetDataConfig().GetWeaponInfo(weaponHitInfo.weaponCategory, 0).attrDMGSpeedTime;
                                AddWalkSpeedBuff( weaponHitInfo.iceGunSpeedDebuff, duration);
                            }
                        }
                        
                    }
                    else if (DEAD_STATE != playerState)
                    {
                        // Death runs once, guarded by the state check. The killer's name, level,
                        // KD, country and BP start from defaults and are filled from network data
                        // when it exists.
                        OnDead();

                        string killerName = string.Empty;
                        int killerLevel = 1;
                        float killerKD = 0;
                        string killerCountry = "global";
                        int killerBP = 0;
                        if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Local)
                        {
                            killProperty.hitBackType = weaponHitInfo.hitBackType;
                            killProperty.hitDir = weaponHitInfo.hitDir;
                            killProperty.hitBackDistance = weaponHitInfo.hitBackDistance;

                            GameSetup.Instance.SendPlayerDead(killProperty, playerTransform.position);

                            NetworkGameData.NetworkPlayerStatistics nNPlayerSt = GameApp.GetInstance().GetGameData().GetPlayerStatistics(NAttackerID);
                            if(nNPlayerSt != null)
                                killerName = GameApp.GetInstance().GetGameData().GetNName(nNPlayerSt.m_strName);

                            if (TNetManager.Instance().Connection != null)
                            {
                                TNetSdk.TNetUser from = TNetManager.Instance().Connection.CurRoom.GetUserById(NAttackerID);
                                if (from != null && from.ContainsVariable(TNetUserVarType.E_PlayerInfo))
                                {
                                    SFSObject playerInfo = from.GetVariable(TNetUserVarType.E_PlayerInfo);
                                    if (playerInfo.ContainsKey("Level"))
                                    {
                                        // Level, KD and Country are read only when their keys
                                        // exist. BP is read whenever the info variable exists.
                                        killerLevel = (int)playerInfo.GetInt("Level");
                                    }
                                    if (playerInfo.ContainsKey("KD"))
                                    {
                                        killerKD = playerInfo.GetFloat("KD");
                                    }
                                    if (playerInfo.ContainsKey("Country"))
                                    {
                                        killerCountry = playerInfo.GetUtfString("Country");
                                    }

                                    killerBP = playerInfo.GetInt("BP");
                                }
                            }
                        }

                        // call out OnKilled manually
                        if (m_playerCallBack != null)
                            m_playerCallBack.OnKilled(NAttackerID, weaponHitInfo, killerName, killerLevel, killerKD, killerCountry, killerBP);
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Applies one damage-over-time tick. Nothing happens when the player is dead or outside
        /// network play. It uses the same shield-then-HP order and death handling as OnHit, without
        /// dodge or defence.
        /// </summary>
        public void OnDotDamage(PlayerDotDamageManager.DotDamage dotDamage)
        {
            if (playerState == DEAD_STATE)
                return;
            
            if (!GameApp.GetInstance().GetGameData().IsNetPlayMode)
                return;

            float damage = dotDamage.damage;
            WeaponHitInfo weaponHitInfo = dotDamage.weaponHitInfo;
            int attackerID = dotDamage.attackerID;

            bool bDamageInShieldPhase = false;
            if (m_Shield > 0)
            {
                bDamageInShieldPhase = true;
                // Damage equal to the shield is fully absorbed here and leaves the shield at 0
                // without the broken effect. OnHit treats that equality as breaking the shield.
                if (damage <= m_Shield)
                {
                    m_Shield -= damage;
                    damage = 0;
                    SceneHitParticleManager.Instance().CreateFullScreenHitParticle(SceneHitParticleManager.enFullScreenHitParticleType.BeHit_WithShield);
                }
                else
                {
                    damage -= m_Shield;
                    m_Shield = 0;

                    ShieldBroken();

                    if (GameApp.GetInstance().GetGameScene().IsMaster(this))
                        GameSetup.Instance.ReqSyncPlayerInfo2Value(GameSetup.NPlayerDataType.E_ShieldBroken, 0, 0);
                }
            }
            
            PlayerDeadProperty killProperty = new PlayerDeadProperty();
            if (TNetManager.Instance().Connection != null)
            {
                killProperty.m_iNetID = TNetManager.Instance().Connection.Myself.Id;
                killProperty.m_AttackerID = attackerID;
            }
            killProperty.m_weaponCat = weaponHitInfo.weaponCategory;

            // hp decrease
            if (damage > 0)
            {
                HP = HP - damage;
                HP = (int)HP;
                HP = Mathf.Clamp(HP, 0, maxHp);

                // below are death match processing
                if (HP <= 0 && attackerID != -1)
                {
                    killProperty.m_bCrit = weaponHitInfo.crit;
                    killProperty.m_bHeadShot = weaponHitInfo.headShot;
                    killProperty.m_bDeadOnShield = m_Shield > 0 ? true : false;
                    killProperty.m_bSeckill = weaponHitInfo.damage > 1000 ? true : false;

                    killProperty.hitBackType = weaponHitInfo.hitBackType;
                    killProperty.hitDir = weaponHitInfo.hitDir;
                    killProperty.hitBackDistance = weaponHitInfo.hitBackDistance;

                    GameSetup.Instance.BattleStatisticsOfDeath(attackerID, killProperty);
                }

                if (!bDamageInShieldPhase)
                {
                    SceneHitParticleManager.Instance().CreateFullScreenHitParticle(SceneHitParticleManager.enFullScreenHitParticleType.BeHit_NoShield);
                }
            }

            // Unlike OnHit, HP and shield are synced on every tick, even when the shield absorbed
            // everything.
            GameSetup.Instance.ReqSyncPlayerInfo2Value(GameSetup.NPlayerDataType.E_HP, this.HP, this.m_Shield);

            if (HP <= 0)
            {
                if (DEAD_STATE != playerState)
                {
                    OnDead();

                    string killerName = string.Empty;
                    int killerLevel = 1;
                    float killerKD = 0;
                    string killerCountry = "global";
                    int killerBP = 0;

                    GameSetup.Instance.SendPlayerDead(killProperty, playerTransform.position);

                    NetworkGameData.NetworkPlayerStatistics nNPlayerSt = GameApp.GetInstance().GetGameData().GetPlayerStatistics(attackerID);
                    if (nNPlayerSt != null)
                        killerName = GameApp.GetInstance().GetGameData().GetNName(nNPlayerSt.m_strName);

                    if (TNetManager.Instance().Connection != null)
                    {
                        TNetSdk.TNetUser from = TNetManager.Instance().Connection.CurRoom.GetUserById(attackerID);
                        if (from != null && from.ContainsVariable(TNetUserVarType.E_PlayerInfo))
                        {
                            SFSObject playerInfo = from.GetVariable(TNetUserVarType.E_PlayerInfo);
                            if (playerInfo.ContainsKey("Level"))
                            {
                                killerLevel = (int)playerInfo.GetInt("Level");
                            }
                            if (playerInfo.ContainsKey("KD"))
                            {
                                killerKD = playerInfo.GetFloat("KD");
                            }
                            if (playerInfo.ContainsKey("Country"))
                            {
                                killerCountry = playerInfo.GetUtfString("Country");
                            }

                            killerBP = playerInfo.GetInt("BP");
                        }
                    }

                    // call out OnKilled manually
                    if (m_playerCallBack != null)
                    {
                        m_playerCallBack.OnKilled(attackerID, weaponHitInfo, killerName, killerLevel, killerKD, killerCountry, killerBP);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the state snapshot for remote copies: HP, shield, weapon category, transform,
        /// fire flag, move direction and skills. Started skills send their type and elapsed time.
        /// Idle skills that have a placed item also send its position and Euler angles as six
        /// floats under "sTrans", plus the partner's under "2PTrans" for a linked portal.
        /// </summary>
        public SFSObject SendPlayerUpdatedInfo()
        {
            SFSObject data = new SFSObject();
            data.PutFloat("HP", hp);
            data.PutFloat("Shield", m_Shield);

            data.PutInt("Weapon", (int)m_Weapon.GetWeaponCategory());

            NetworkTransform trans = NetworkTransform.FromTransform(playerTransform);
            data.PutSFSArray("Trans", trans.ToSFSArray());

            data.PutBool("Fire", this.IsFire);

            float[] moveDirs = {MoveDirection.x, MoveDirection.y, MoveDirection.z};
            data.PutFloatArray("MoveDir", moveDirs);

            SFSArray skillArray = new SFSArray();
            List<Skill> listSkills = GetAllSkills();
            foreach (Skill skill in listSkills)
            {
                if (skill.Started)
                {
                    SFSObject skillData = new SFSObject();
                    skillData.PutInt("type", (int)skill.SkillType);
                    skillData.PutFloat("exist", skill.ExistedDuration);

                    skillArray.AddSFSObject(skillData);
                }
                else
                {
                    ItemScript itemScr = skill.GetSkillItem();
                    if (itemScr != null)
                    {
                        SFSObject skillItemData = new SFSObject();
                        skillItemData.PutInt("type", (int)skill.SkillType);
                        skillItemData.PutFloat("exist", skill.ExistedDuration);

                        // sync skill object position
                        Transform t = itemScr.transform;
                        float[] trnasRot = {t.position.x,t.position.y,t.position.z, t.eulerAngles.x,t.eulerAngles.y,t.eulerAngles.z};
                        skillItemData.PutFloatArray("sTrans", trnasRot);

                        if (itemScr is PortalScript && (itemScr as PortalScript).Partner != null)
                        {
                            skillItemData.PutBool("2Portal", true);

                            Transform t1 = (itemScr as PortalScript).Partner.transform;
                            float[] trnasRotPortal = { t1.position.x, t1.position.y, t1.position.z, t1.eulerAngles.x, t1.eulerAngles.y, t1.eulerAngles.z };
                            skillItemData.PutFloatArray("2PTrans", trnasRotPortal);
                        }

                        skillArray.AddSFSObject(skillItemData);
                    }
                }
            }
            data.PutSFSArray("Skill", skillArray);

            return data;
        }

        /// <summary>
        /// Applies a snapshot from SendPlayerUpdatedInfo. HP and shield go straight into the fields
        /// with no clamp or sync. The weapon is remounted and the state reset to idle on every
        /// snapshot whose category this player owns, even if it did not change.
        /// </summary>
        public void ReceivePlayerUpdatedInfo(SFSObject data)
        {
            hp = data.GetFloat("HP");
            m_Shield = data.GetFloat("Shield");

            WeaponCategory weapon = (WeaponCategory)data.GetInt("Weapon");
            ChangeWeapon(weapon);

            NetworkTransform trans = NetworkTransform.FromSFSArray(data.GetSFSArray("Trans"));
            playerTransform.position = trans.Position;
            playerTransform.rotation = trans.Rotation;
            this.IsFire = data.GetBool("Fire");
            float[] moveDirs = data.GetFloatArray("MoveDir");
            // A missing or short direction array keeps the previous MoveDirection.
            if (moveDirs != null && moveDirs.Length >= 3)
            {
                MoveDirection = new Vector3(moveDirs[0], moveDirs[1], moveDirs[2]);
            }

            SFSArray skillArray = data.GetSFSArray("Skill") as SFSArray;
            if (skillArray != null && skillArray.Size() > 0)
            {
                foreach (SFSObject skillData in skillArray)
                {
                    Skill.enSkillType skillType = (Skill.enSkillType)skillData.GetInt("type");

                    Skill skillLocal = GetSkill(skillType);
                    if (skillLocal != null )
                    {
                        float existSec = skillData.GetFloat("exist");
                        // Starts the local skill and backdates its start time by the sender's
                        // elapsed seconds. If it has been running for 2.5 s, StartTime becomes now
                        // minus 2.5. The start time is written even when SkillStart refused.
                        SkillStart(skillType);
                        if (existSec > 0)
                        {
                            skillLocal.StartTime = Time.time - existSec;
                        }

                        ItemScript itemScr = skillLocal.GetSkillItem();
                        if (itemScr != null)
                        {
                            //sync skill object position
                            float[] skillPos = skillData.GetFloatArray("sTrans");
                            if (skillPos != null && skillPos.Length == 6)
                            {
                                itemScr.gameObject.transform.position = new Vector3(skillPos[0], skillPos[1], skillPos[2]);
                                itemScr.gameObject.transform.rotation = Quaternion.Euler(skillPos[3], skillPos[4], skillPos[5]);
                            }

                            // For a portal whose partner was placed, a second portal is planted
                            // locally and moved to the sent transform.
                            if (itemScr is PortalScript && skillData.ContainsKey("2Portal") && skillData.GetBool("2Portal"))
                            {
                                GameObject go = (skillLocal as SkillPortal).PlantPortal();
                                float[] skillPos2 = skillData.GetFloatArray("2PTrans");
                                if (go != null && skillPos2 != null && skillPos2.Length == 6)
                                {
                                    go.transform.position = new Vector3(skillPos2[0], skillPos2[1], skillPos2[2]);
                                    go.transform.rotation = Quaternion.Euler(skillPos2[3], skillPos2[4], skillPos2[5]);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In non-local play, sends this hit, serialised, to the peer that owns this player. It
        /// then calls OnCreateDamage on this same object, which acts only when this object is the
        /// master. Players without a recipient id are skipped.
        /// </summary>
        public void NPlayerOnHitted(WeaponHitInfo weaponHitInfo)
        {
            if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Local)
            {
                int recipientId = PlayerManager.Instance.GetRecipientId(this);
                if (recipientId != -1)
                {
                    string dataHitInfo = weaponHitInfo.DataToString();
                    GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_Hitted, dataHitInfo, recipientId);

                    // CreateDamage call
                    OnCreateDamage(weaponHitInfo);
                }
            }
        }

        public void SendMechEyeAttack(int id)
        {
            if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Local)
            {
                GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_MechEye_Attack, id);
            }
        }

        public void SendHalloweenPetAttack(int id)
        {
            if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Local)
            {
                GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_HalloweenPet_Attack, id);
            }
        }

        public void ShowNPlayerALive(Vector3 pos)
        {
            // The particle helper hides this player's particles before the move and shows them
            // after it.
            ParticleTranslateMgr particleTranslateMgr = new ParticleTranslateMgr(playerObject);
            particleTranslateMgr.HideParticle();
            playerObject.transform.position = pos;
            particleTranslateMgr.ShowParticle();
            
            playerObject.layer = (int)Layers.Player;

            SetState(IDLE_STATE);
            ShowRevivalEffect();

            NetworkTransformInterpolation trans_int = playerObject.GetComponent(typeof(NetworkTransformInterpolation)) as NetworkTransformInterpolation;
            if (trans_int != null)
            {
                trans_int.ClearWaypoints();
                trans_int.StartReceiving();
            }
        }

        /// <summary>
        /// Shows the death of a remote copy. It stops skills, moves the object to the DeadPlayer
        /// layer, stops fire, enters DEAD_STATE, removes the hunter mark and stops receiving
        /// interpolation. Unlike OnDead it leaves camera, stamina and kill stacks alone and
        /// publishes no event.
        /// </summary>
        public void ShowNPlayerDead()
        {
            // stop skills and set layer to unable to select
            foreach (Skill skill in m_Skills)
            {
                SkillStop(skill.SkillType);
            }
            foreach (Skill skill in m_IndividualSkills)
            {
                SkillStop(skill.SkillType);
            }
            playerObject.layer = (int)Layers.DeadPlayer;

            m_Weapon.StopFire();
            SetState(DEAD_STATE);
            SetMark(false);

            NetworkTransformInterpolation trans_int = playerObject.GetComponent(typeof(NetworkTransformInterpolation)) as NetworkTransformInterpolation;
            if (trans_int != null)
                trans_int.StopReceiving();
        }

        /// <summary>
        /// Local death handling. It stops every skill, moves to the unselectable layer, stops fire,
        /// enters DEAD_STATE, shows blood and the death FOV, then clears stamina and every per-life
        /// stack. Max HP is not recomputed here; Revival does that.
        /// </summary>
        public void OnDead()
        {
            // stop skills and set layer to unable to select
            foreach (Skill skill in m_Skills)
            {
                SkillStop(skill.SkillType);
            }
            foreach (Skill skill in m_IndividualSkills)
            {
                SkillStop(skill.SkillType);
            }
            playerObject.layer = (int)Layers.DeadPlayer;

            m_Weapon.StopFire();
            SetState(DEAD_STATE);
            gameCamera.ShowScreenBlood();
            ((TPSSimpleCameraScript)gameCamera).SetFOVType(TPSSimpleCameraScript.enTPSCameraFOVType.DeadFOVType);
            m_Stamina = 0;

            m_bTalentZhiJueKills = false;
            m_Avatar006BeHitCount = 0;
            m_Avatar006KillOtherCount = 0;
            m_Avatar006DamageAdditivePer = 0;
            m_PropsKongbumianrongDamagePerAdditive = 0;
            m_PropsKongbumianrongCritPerAdditive = 0;
            m_Prop_Devil_MaxHpAdditive = 0;
            m_Prop_ChristmasTree_MaxHpAdditive = 0;
            m_snowmanWalkSpeedPerAdditive = 0;
            m_snowmanDamagePerAdditive = 0;

            SetMark(false);

            // Publishes the death so other systems can react without holding a reference to this
            // player.
            EventCenter.Instance.Publish<PlayerDeadEvent>(null, new PlayerDeadEvent(this));
        }

        public bool Get_bGhost
        {
            get { return m_bGhost; }
        }

        /// <summary>
        /// Tears down skill items, weapons, prop objects and the player object, and nulls the
        /// lists. The lists are dereferenced without checks, so SetEquipSet must have run, and a
        /// second call would throw.
        /// </summary>
        public void Destroy()
        {
            List<Skill> l = GetAllSkills();
            if(l!=null)
            {
                foreach (Skill skill in l)
                {
                    ItemScript item = skill.GetSkillItem();
                    if (item != null)
                        item.OnDead();
                    item = skill.GetSkillItemSecond();
                    if (item != null)
                        item.OnDead();
                }
                l.Clear();
            }
            m_Skills.Clear();
            m_Skills = null;
            m_IndividualSkills.Clear();
            m_IndividualSkills = null;

            foreach (Weapon i in m_Weapons)
            {
                if (i.GetGameObject() != null)
                    GameObject.Destroy(i.GetGameObject());
            }
            m_Weapon = null;
            m_Weapons.Clear();
            m_Weapons = null;

            foreach (GameObject prop in m_PropObjects.Values)
            {
                GameObject.Destroy(prop);
            }
            m_PropObjects.Clear();
            m_Props.Clear();
            m_Props = null;

            m_Talents.Clear();
            m_Talents = null;

            if (playerObject != null)
            {
                GameObject.Destroy(playerObject);
                playerObject = null;
                playerTransform = null;
            }
        }

        /// <summary>
        /// Adds the points and clamps to between 0 and maxHp: 20 at 95 of 100 gives 100. Negative
        /// points lower HP but not below 0. The master in network play syncs HP and shield.
        /// </summary>
        public void GetHealed(int point)
        {
            hp += point;
            hp = Mathf.Clamp(hp, 0, maxHp);
            if (GameApp.GetInstance().GetGameData().IsNetPlayMode && GameApp.GetInstance().GetGameScene().IsMaster(this))
            {
                GameSetup.Instance.ReqSyncPlayerInfo2Value(GameSetup.NPlayerDataType.E_HP, this.HP, this.m_Shield);
            }
        }

        public void GetHealed(int point, string effectObjPath)
        {
            GetHealed(point);
            if (!string.IsNullOrEmpty(effectObjPath))
            {
                // The optional effect is parented to the player at its origin and destroyed after
                // 1 second.
                GameObject hpIncEffect = GameObject.Instantiate(PrefabCache.Load<GameObject>(effectObjPath));
                hpIncEffect.transform.parent = playerTransform;
                hpIncEffect.transform.localPosition = Vector3.zero;
                hpIncEffect.transform.localRotation = Quaternion.identity;
                GameObject.Destroy(hpIncEffect, 1.0f);
            }
        }

        public void SyncPlayerRotation()
        {
            if (GameApp.GetInstance().GetGameScene().IsMaster(this))
            {
                // Master only: faces the player along the camera's virtual player, turned by -5
                // degrees about y.
                playerTransform.rotation = gameCamera.GetVirtualPlayer().rotation * Quaternion.Euler(0, -5.0f, 0);
            }
        }

        public bool EnableChangeWeapon()
        {
            // No weapon change during the snowman skill or without an input controller.
            if (playerState == SNOWMANSKILL_STATE) return false;
            if (null == InputController) return false;
            return true;
        }

        public bool EnableReloadAmmo()
        {
            if (playerState == SNOWMANSKILL_STATE) return false;
            return true;
        }

        /// <summary>
        /// Switches to the first owned weapon of that category. With no match, the weapon and state
        /// stay unchanged.
        /// </summary>
        public void ChangeWeapon(WeaponCategory category)
        {
            foreach (Weapon weap in m_Weapons)
            {
                if (weap.GetWeaponCategory() == category)
                {
                    ChangeWeapon(weap, false);
                    break;
                }
            }
        }

        /// <summary>
        /// Deactivates the old weapon, mounts the new one on the Bip01 Prop1 bone under the
        /// rotating upper body, and reapplies the body-split animation for its suffix. Only
        /// PlayerManager's own player announces the change. Only locally controlled players
        /// recompute max HP and walk speed, and current HP is kept as is. It ends in IDLE_STATE,
        /// which cancels any firing or reload state.
        /// </summary>
        private void ChangeWeapon(Weapon new_weapon, bool bIsNetwork = false)
        {
            if (m_Weapon != null)
            {
                m_Weapon.SetActive(false);
            }
            m_Weapon = new_weapon;

            m_Weapon.SetActive(true);

            Transform weaponTrans = playerTransform.Find("Bip01/UpBodyRotate/Bip01 Prop1");
            m_Weapon.Mount(playerTransform, weaponTrans);
            m_Weapon.SetWeaponOwner(this);

            weaponNameEnd = m_Weapon.GetWeaponAnimSuffix();
            SetAnimationProperties(weaponNameEnd);

            if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Local && PlayerManager.Instance.GetPlayerClass() == this)
            {
                GameSetup.Instance.ReqChangeWeapon((int)m_Weapon.GetWeaponCategory());

                NetworkTransformSender trans_sender = PlayerObject.GetComponent<NetworkTransformSender>();
                if (trans_sender != null)
                {
                    trans_sender.SetPlayerDataChanged(true);
                }
            }

            if (!m_bIsNetControl)
            {
                CalcMaxHp();
                CalcWalkSpeed();
            }
            SetState(IDLE_STATE);
        }

        /// <summary>
        /// Builds the avatar model in the team colour: group 1 blue, group 2 red, and normal in
        /// local play or other groups. It merges the model's skinned meshes onto the player object
        /// and destroys the temporary object, then clamps stamina down to the refreshed maximum.
        /// </summary>
        public void LoadAvatar()
        {
            Avatar.BattleTypeForAvatar battleType = Avatar.BattleTypeForAvatar.Normal;
            if (GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.Local)
            {
                battleType = Avatar.BattleTypeForAvatar.Normal;
            }
            else if (m_iNGroupID == 1)
            {
                battleType = Avatar.BattleTypeForAvatar.Blue;
            }
            else if (m_iNGroupID == 2)
            {
                battleType = Avatar.BattleTypeForAvatar.Red;
            }

            GameObject avatarObj = m_Avatar.CreateGameObject(battleType);
            AvatarMounter.MountMultiSkinnedMesh(PlayerObject, avatarObj, m_Avatar.AvtName);
            GameObject.Destroy(avatarObj);

            CalcMaxStamina();
            if (Stamina > m_MaxStamina)
                Stamina = m_MaxStamina;
        }

        protected Dictionary<Props.enPropsType, GameObject> m_PropObjects = new Dictionary<Props.enPropsType, GameObject>();
        public GameObject GetPropsObject(Props.enPropsType type)
        {
            // Null for a prop type that was not mounted or whose mount produced no object.
            if (m_PropObjects.ContainsKey(type))
            {
                return m_PropObjects[type];
            }
            return null;
        }

        // read from prop config and mount props
        public void MountProps()
        {
            // Mounts each worn prop and records its object by type. Dictionary.Add throws on a
            // repeated type, so this needs distinct props and a single run per player object.
            if (null != m_Props)
            {
                foreach (Props.enPropsType type in m_Props)
                {
                    GameObject obj = Props.MountProps(PlayerObject.transform, m_Avatar.AvtType, type, Props.PropsMountType.Player);
                    if (null != obj)
                    {
                        m_PropObjects.Add(type, obj);
                    }
                }
            }
        }

        //decode data from server and save a equip set
        public void SetEquipSet(EquipSet equipSet)
        {
            // Must run before Init, which reads m_Avatar and m_Weapons[0]. A Normal set takes
            // avatar and weapons from the set and skips NoWeapon entries. Any other slot uses the
            // profession config, where eLevel1 picks the avatar and eLevel2 one weapon.
            if (equipSet.Slot == EquipSetSlot.Normal)
            {
                m_Avatar = new Avatar(equipSet.Avatar.eType, equipSet.Avatar.eLevel);

                m_Weapons = new List<Weapon>();
                foreach (EquipElement<WeaponCategory> equipWeapon in equipSet.Weapons)
                {
                    if (equipWeapon.eType != WeaponCategory.NoWeapon)
                    {
                        Weapon weapon = WeaponBuilder.CreateWeapon(equipWeapon.eType, equipWeapon.eLevel);
                        m_Weapons.Add(weapon);
                    }
                }
            }
            else
            {
                Profession.ProfessionInfo info = ConfigManager.Instance().GetDataConfig().GetProfessionInfo(equipSet.Profession.eType);
                Avatar.AvatarInfo avatarInfo = info.GetAvatarInfo(equipSet.Profession.eLevel1);
                m_Avatar = new Avatar(avatarInfo);

                WeaponInfo weaponInfo = info.GetWeaponInfo(equipSet.Profession.eLevel2);
                Weapon weapon = WeaponBuilder.CreateWeapon(weaponInfo.category, weaponInfo.m_WeaponLevel);
                m_Weapons = new List<Weapon>();
                m_Weapons.Add(weapon);
            }


            // Individual skills come from the avatar config for this type and level, not from the
            // equip set, and each one is initialised with this player.
            m_IndividualSkills = new List<Skill>();
            List<Skill.SkillInfo> l = ConfigManager.Instance().GetDataConfig().GetAvatarIndividualSkills(m_Avatar.AvtType, m_Avatar.AvtLevel);
            foreach (Skill.SkillInfo skillInfo in l)
            {
                Skill s = SkillFactory.CreateSkill(skillInfo, m_Avatar.AvtType) as Skill;
                s.Init(this);
                m_IndividualSkills.Add(s);
            }

            m_Skills = new List<Skill>();
            foreach (EquipElement<Skill.enSkillType> skill in equipSet.Skills)
            {
                // Roll and sprint are built from the set's type and level directly. Other skills
                // need a config entry and are dropped without one, which shifts the indexes
                // GetSkillSlot reads.
                if (skill.eType == Skill.enSkillType.Skill_Roll || skill.eType == Skill.enSkillType.Skill_Sprint)
                {
                    Skill.SkillInfo skillInfo = new Skill.SkillInfo();
                    skillInfo.m_Type = skill.eType;
                    skillInfo.m_Level = skill.eLevel;
                    Skill s = SkillFactory.CreateSkill(skillInfo, m_Avatar.AvtType);
                    s.Init(this);
                    m_Skills.Add(s);
                }
                else {
                    Skill.SkillInfo skillInfo = ConfigManager.Instance().GetDataConfig().GetSkillInfo(skill.eType, skill.eLevel);
                    if (skillInfo != null)
                    {
                        Skill s = SkillFactory.CreateSkill(skillInfo, m_Avatar.AvtType);
                        s.Init(this);
                        m_Skills.Add(s);
                    }
                }
            }

            m_Props = new List<Props.enPropsType>();
            // Props and talents are copied into new lists, so later AddProp calls do not touch the
            // equip set.
            m_Props.AddRange(equipSet.Props);

            m_Talents = new List<Talent>();
            m_Talents.AddRange(equipSet.Talents);
        }

        /// <summary>
        /// Scans the whole list, so with duplicate types the last one wins. Returns null when no
        /// talent matches or before SetEquipSet.
        /// </summary>
        public Talent GetTalent(Talent.enTalentType type)
        {
            Talent talent = null;
            if (m_Talents != null)
            {
                foreach (Talent t in m_Talents)
                {
                    if (t.TalentType == type)
                        talent = t;
                }
            }
            return talent;
        }

        public bool FireSlowDown
        {
            get { return m_bFireSlowDown; }
            set 
            { 
                // Each toggle recomputes walk speed at once, because the slowdown is baked into
                // walkSpeed.
                m_bFireSlowDown = value;
                CalcWalkSpeed();
            }
        }

        public bool Invincible
        {
            get { return m_bInvincible; }
            set { m_bInvincible = value; }
        }

        public bool Faint
        {
            get { return bFaint; }
            set { bFaint = value; }
        }

        /// <summary>
        /// Restarts the faint timer, and DoLogic ends the faint after faint_time seconds. Passing
        /// false clears it at once.
        /// </summary>
        public void SetFaint(bool faint,float faint_time)
        {
            Faint = faint;
            faintTime = faint_time;
            faintTimer = 0;
        }

        public void SetAimTargetPos(Vector3 v3Pos)
        {
            m_aimTargetPos = v3Pos;
        }

        public ItemScript GetPlayerSkillItem(ItemScript.ItemObjType type ,bool isSecondItem=false)
        {
            // Returns the first skill whose primary item, or second item when asked, has the
            // requested type. Common skills are searched before individual ones.
            List<Skill> allSkills = GetAllSkills();
            if (allSkills != null)
            {
                foreach (Skill skill in allSkills)
                {
                    if (!isSecondItem)
                    {
                        ItemScript ret = skill.GetSkillItem();
                        if (ret != null && ret.GetItemType() == type)
                        {
                            return ret;
                        }
                    }
                    else
                    {
                        ItemScript ret = skill.GetSkillItemSecond();
                        if (ret != null && ret.GetItemType() == type)
                        {
                            return ret;
                        }
                    }
                   
                }
            }
            return null;
        }

        protected string weaponNameEnd = string.Empty;
        public string WeaponNameEnd
        {
            get { return weaponNameEnd; }
        }

        public InputController InputController
        {
            get
            {
                return inputController;
            }
            set
            {
                inputController = value;
            }
        }

        public bool IsRunning
        {
            get { return isRunning; }
        }

        public void CreateScreenBlood(float damage)
        {
            if (gameCamera != null)
            {
                // The camera receives a tenth of the damage, so 100 damage gives an intensity of
                // 10.
                gameCamera.CreateScreenBlood(damage / 10);
            }
        }

        public float GetHp()
        {
            return hp;
        }

        public float GetMaxHp()
        {
            return maxHp;
        }

        /// <summary>
        /// Holds only until the next CalcMaxHp, which ChangeWeapon, the buff helpers, kills and
        /// revival all call.
        /// </summary>
        public void SetMaxHp(float h)
        {
            maxHp = h;            
        }
        /// <summary>
        /// Calculate the maximum blood
        /// </summary>
        public void CalcMaxHp()
        {
            // Starts from 1 and adds a flat bonus for each source, then multiplies by factors.
            // Props, avatar, Avatar_004 special property 4, the kill stacks and max HP buffs add;
            // PiCaoRouHou, the Avatar_006 kill count, bomb mode, guild and newbie bonuses
            // multiply.
            float hp = 1.0f; // basic values of a character

            // Each Level above 1 adds 5, so Level 10 adds 45.
            hp += (int)(Level - 1) * 5;
            // Prop effect: add max hp
            if (m_Props != null)
            {
                foreach (Props.enPropsType prop in m_Props)
                {
                    Props.PropsInfo info = ConfigManager.Instance().GetDataConfig().GetPropsInfo(prop);
                    if (null != info)
                    {
                        hp += info.HpAdd;
                    }
                }
            }
            // Avatar effect: add max hp 
            float fHpAdd = m_Avatar.HP;
            hp += fHpAdd;

            // new avatar
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_004, 4, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                hp += 150;
            }
            
            if (m_Prop_Devil_MaxHpAdditive > 0)
                hp += (float)m_Prop_Devil_MaxHpAdditive;

            if (m_Prop_ChristmasTree_MaxHpAdditive > 0)
                hp += (float)m_Prop_ChristmasTree_MaxHpAdditive;

            // buff fac
            float fHpBuff = 0;
            PlayerMaxHpAddBuffManager component = playerObject.GetComponent<PlayerMaxHpAddBuffManager>();
            if(component!=null)
            {
                foreach (PlayerMaxHpAddBuffManager.MaxHpAddBuff buff in component.Buffs)
                {
                    // Max HP buffs are summed as flat HP, so two 300 buffs add 600 before the
                    // factors.
                    fHpBuff += buff.buffValue;
                }
            }

            hp += fHpBuff;

            // final fac
            float hpFac = 1.0f;

            // multiplyer hp effect
            Talent talentPiCaoRouHou = GetTalent(Talent.enTalentType.enTalent_PiCaoRouHou);
            if (talentPiCaoRouHou != null)
            {
                hpFac *= 1.0f + talentPiCaoRouHou.TalentValue;
            }

            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_006, 4, m_Avatar.AvtType, m_Avatar.AvtLevel))
                hpFac *= 1.0f + 0.1f * m_Avatar006KillOtherCount;

            if (carriedBomb)
                hpFac *= MiscData.BombModeBuff_HP;

            //公会奖励：生命值增加
            if (GameApp.GetInstance().GetGameData().CheckGuildReward(Guild.GuildReward.HpAdd))
            {
                hpFac *= 1.05f;
            }

            //新手玩家buff值
            if (GameApp.GetInstance().GetGameData().Level >= 1 && GameApp.GetInstance().GetGameData().Level <= 5)
            {
                hpFac *= 1 + ConfigManager.Instance().GetDataConfig().GetMiscConfigData().m_NewbiePlayerLv1_5BuffValue;
            }
            else if (GameApp.GetInstance().GetGameData().Level <= 8)
            {
                hpFac *= 1 + ConfigManager.Instance().GetDataConfig().GetMiscConfigData().m_NewbiePlayerLv6_8BuffValue;
            }

            // Level 10 with 200 avatar HP and no props gives 1 + 45 + 200 = 246, and PiCaoRouHou
            // 0.1 then makes it 270.6. Current HP is not changed, and the master in network play
            // announces the new maximum.
            this.maxHp = hp * hpFac;
            if (GameApp.GetInstance().GetGameData().IsNetPlayMode && GameApp.GetInstance().GetGameScene().IsMaster(this))
            {
                GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_MaxHP, maxHp);
            }
        }

        public void ReCalcHpAndShield()
        {
            ReCalcHp();
            ReCalcShield();
        }

        /// <summary>
        /// Keeps the HP fraction across a change of maximum: 50 of 100 becomes 60 of 120.
        /// </summary>
        public void ReCalcHp()
        {
            float hpRate = HP / GetMaxHp();
            CalcMaxHp();
            HP = hpRate * GetMaxHp();
        }

        public void ReCalcShield()
        {
            // Same fraction-keeping for the shield. SetShield then syncs the result.
            float hpRate = m_Shield / GetMaxShield();
            CalcMaxShield();
            SetShield(hpRate * GetMaxShield());
        }


        public Avatar GetAvatar()
        {
            return m_Avatar;
        }

        public float GetStamina()
        {
            return m_Stamina;
        }

        public float GetMaxStamina()
        {
            return m_MaxStamina;
        }

        public bool SpeedUpByStamina
        {
            get { return m_bSpeedUpByStamina; }
            set
            {
                m_bSpeedUpByStamina = value;
                CalcWalkSpeed();
            }
        }
        public void CalcMaxStamina()
        {
            // Fixed at 100; no modifier changes the maximum.
            m_MaxStamina = 100;
        }

        public Transform GetTransform()
        {
            return playerTransform;
        }

        public Transform GetElectricityTransform()
        {
            return playerTransform.FindChild("Electricity");
        }
        
        public Animation anim
        {
            get { return anim_; }
        }
        
        public Collider GetCollider()
        {
            return collider;
        }

        public Transform GetRespawnTransform()
        {
            return respawnTrans;
        }

        public int NetID
        {
            get
            {
                // On a live connection, the master reports its own connection id and other copies
                // their recipient id. -1 means no connection.
                if (TNetManager.Instance().Connection != null && TNetManager.Instance().Connection.IsContected())
                {
                    if (GameApp.GetInstance().GetGameScene().IsMaster(this))
                    {
                        return TNetManager.Instance().Connection.Myself.Id;
                    }
                    else
                    {
                        return PlayerManager.Instance.GetRecipientId(this);
                    }
                }
                return -1;
            }
        }

        public int NetSitID
        {
            get
            {
                // Seat index from the connection for the master, or from the room user matched by
                // NetID for others. -1 when not found or not connected.
                if (TNetManager.Instance().Connection != null && TNetManager.Instance().Connection.IsContected())
                {
                    if (GameApp.GetInstance().GetGameScene().IsMaster(this))
                    {
                        return TNetManager.Instance().Connection.Myself.SitIndex;
                    }
                    else
                    {
                        int netID = this.NetID;
                        if (netID != -1)
                        {
                            TNetUser netPlayer = TNetManager.Instance().Connection.CurRoom.GetUserById(netID);
                            if (netPlayer != null)
                            {
                                return netPlayer.SitIndex;
                            }
                        }
                    }
                }
                return -1;
            }
        }

        private void CreatePlayerSubEffectObjects()
        {
            // The speed-up object sits 0.8 units above the player, parented to it and hidden until
            // used.
            m_SpeedUpObj = GameObject.Instantiate(PrefabCache.Load<GameObject>("Misc/SpeedUp"), playerObject.transform.position + Vector3.up * 0.8f, Quaternion.identity) as GameObject;
            m_SpeedUpObj.transform.parent = playerObject.transform;
            m_SpeedUpObj.SetActive(false);

            if (GameApp.GetInstance().GetGameData().IsNetPlayMode && GameApp.GetInstance().GetGameScene().IsMaster(this))
            {
                // Any group other than 1 gets the red revive effect.
                if (m_iNGroupID == 1)
                {
                    m_ReviveEffect = GameObject.Instantiate(PrefabCache.Load<GameObject>("Misc/ReviveEffect_Blue"));
                }
                else
                {
                    m_ReviveEffect = GameObject.Instantiate(PrefabCache.Load<GameObject>("Misc/ReviveEffect_Red"));
                }
                m_ReviveEffect.transform.parent = playerObject.transform;
                m_ReviveEffect.transform.localPosition = Vector3.up * 2.6f;
                m_ReviveEffect.transform.localRotation = Quaternion.identity;
                AnimationUtil.PlayAnimate(m_ReviveEffect, "UpsideDown", WrapMode.Loop, 3.0f);
                if (m_ReviveEffect.GetComponent<AnimationTimer>() != null)
                {
                    // When the flip animation reports its end, the effect stops and hides itself.
                    // ShowRevivalEffect assigns the same handler again when it reactivates the
                    // effect.
                    m_ReviveEffect.GetComponent<AnimationTimer>().AnimationEndEvent = delegate()
                    {
                        AnimationUtil.Stop(m_ReviveEffect, "UpsideDown");
                        m_ReviveEffect.SetActive(false);                        
                    };
                }
            }
        }
        #region Rool function

        private Vector3 m_RollDir = Vector3.zero;
        private Vector3 m_RollBeginDir = Vector3.zero;

        public Vector3 RollDir
        {
            get { return m_RollDir; }
            set { m_RollDir = value; }
        }

        public Vector3 RollBeginDir
        {
            get { return m_RollBeginDir; }
            set { m_RollBeginDir = value; }
        }

        /// <summary>
        /// Stores the facing at the start of the roll and rolls along the input direction. With no
        /// x or z input it rolls straight ahead.
        /// </summary>
        public void SetRollParam()
        {
            m_RollBeginDir = GetTransform().forward;
            m_RollDir = MoveDirection;
            if (m_RollDir.x == 0 && m_RollDir.z == 0)
                m_RollDir = GetTransform().forward;
        }


        #endregion

        /// <summary>
        /// Adds the speed-ups together and scales the weapon's reload time by 1 minus their sum.
        /// With a 2.0 s reload, Avatar_004 at -0.5 and KuaiShou 0.3 give a sum of -0.2, a factor of
        /// 1.2 and 2.4 s.
        /// </summary>
        public float GetWeaponReloadTime()
        {
            WeaponInfo info = m_Weapon.GetWeaponInfo();
            float time = info.reloadTime;
            float fDeltaSpeed = 0;

            // 2nd cos
            if(m_Avatar.AvtType == Avatar.AvatarType.Avatar_004)
            {
                fDeltaSpeed -= 0.5f;
            }

            Talent talentKuaiShou = GetTalent(Talent.enTalentType.enTalent_KuaiShou);
            if (talentKuaiShou != null)
                fDeltaSpeed += talentKuaiShou.TalentValue; // 快手

            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_003, 2, m_Avatar.AvtType, m_Avatar.AvtLevel))
                fDeltaSpeed += 0.2f;

            // The factor never drops below 0.1, so a sum of 0.95 still leaves 10% of the reload
            // time.
            time *= Mathf.Max(1 - fDeltaSpeed, 0.1f);
            return time;
        }

        public void CalcCritProbability()
        {
            // Adds the handgun level bonus, LengXue, 0.3 for the pirate buff, avatar bonuses, the
            // prop kill stack and 0.05 from the guild, then clamps to between 0 and 1. LengXue 0.1
            // with the pirate buff gives 0.4.
            float crit = 0.0f; // basic values of a character

            if (m_Weapon.GetWeaponType() == WeaponType.Handgun)
            {
                crit += DataConfig.GetWeaponHandgunCritPercent(m_Weapon.GetWeaponInfo().m_WeaponLevel);
            }

            Talent talentLengXue = GetTalent(Talent.enTalentType.enTalent_LengXue);
            if (talentLengXue != null)
                crit += talentLengXue.TalentValue;

            ///// 洞察鬼魂的眼睛（血魔附体）
            if (m_bPirate) crit += 0.3f;
            
            /// new avatar fac
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_003, 4, m_Avatar.AvtType, m_Avatar.AvtLevel))
                crit += 0.1f;

            /// new avatar fac
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_014, 2, m_Avatar.AvtType, m_Avatar.AvtLevel))
                crit += 0.15f;

            //谷歌感恩节怪物装备属性加成
            if (m_Props != null)
            {
                if (m_Props.Contains(Props.enPropsType.Prop_KongBuMianRong) ||
                    m_Props.Contains(Props.enPropsType.Prop_HalloweenDayItem1) ||
                    m_Props.Contains(Props.enPropsType.Prop_HalloweenDayItem3) ||
                    m_Props.Contains(Props.enPropsType.Prop_HalloweenDayItem6) ||
                    m_Props.Contains(Props.enPropsType.Prop_HalloweenDayItem7) ||
                    m_Props.Contains(Props.enPropsType.Prop_AntlerHeaddress1) ||
                    m_Props.Contains(Props.enPropsType.Prop_AntlerHeaddress2) ||
                    m_Props.Contains(Props.enPropsType.Prop_AntlerHeaddress3) ||
                    m_Props.Contains(Props.enPropsType.Prop_ChristmasHat1) ||
                    m_Props.Contains(Props.enPropsType.Prop_ChristmasHat2) ||
                    m_Props.Contains(Props.enPropsType.Prop_ChristmasHat3) ||
                    m_Props.Contains(Props.enPropsType.Prop_FunnyHat1) ||
                    m_Props.Contains(Props.enPropsType.Prop_FunnyHat2) ||
                    m_Props.Contains(Props.enPropsType.Prop_FunnyHat3) ||
                    m_Props.Contains(Props.enPropsType.Prop_Clown_Head) ||
                    m_Props.Contains(Props.enPropsType.Prop_Devil_Head) ||
                    m_Props.Contains(Props.enPropsType.Prop_Ghost_Head) ||
                    m_Props.Contains(Props.enPropsType.Prop_Pirate_Head) ||
                    m_Props.Contains(Props.enPropsType.Prop_ChristmasSnowMan_Head))
                {
                    crit += m_PropsKongbumianrongCritPerAdditive;
                }
            }

            ///公会奖励：暴击增强
            if (GameApp.GetInstance().GetGameData().CheckGuildReward(Guild.GuildReward.CritAttackAdd))
            {
                crit += 0.05f;
            }

            //DuScholarAvatar001属性，dup5改为如果装备的是手枪，将会减去手枪暴击加持，然后提升30%暴击率
            if (m_Avatar.AvtType == Avatar.AvatarType.Avatar_020)
            {
                // For Avatar_020, the handgun level bonus for the current weapon's level is
                // subtracted and a flat 0.3 added.
                crit -= DataConfig.GetWeaponHandgunCritPercent(m_Weapon.GetWeaponInfo().m_WeaponLevel);
                crit += 0.3f;
            }

            m_CritProbability = Mathf.Clamp01(crit);
        }

        /// <summary>
        /// The ratio is (1.25 plus the handgun bonus) times (1 + ZengFu). ZengFu 0.2 with a
        /// non-handgun gives 1.5, which is a 2.5 multiplier in HandleHitInfo before the target's
        /// factor.
        /// </summary>
        public void CalcCritRatio()
        {
            float ratio = 1.25f; // basic upgrade

            if (m_Weapon.GetWeaponType() == WeaponType.Handgun)
            {
                ratio += DataConfig.GetWeaponHandgunCritDamagePercent(m_Weapon.GetWeaponInfo().m_WeaponLevel);
            }

            float fBonus = 1;
            Talent talentZengFu = GetTalent(Talent.enTalentType.enTalent_ZengFu);
            if (talentZengFu != null)
                fBonus = 1.0f + talentZengFu.TalentValue;

            m_CritRatio = ratio * fBonus;
        }

        // recalc character's shield value
        public void CalcMaxShield()
        {
            // Adds the avatar shield and flat prop bonuses, then multiplies by the factors. 200
            // avatar shield with Prop_LieYan gives 300, LiChang 0.1 makes it 330, and carrying the
            // bomb cuts that to 132. Current shield is not changed.
            float shield = 0.0f;

            // equipment facility
            float shieldEquipment = m_Avatar.Shield;
            shield += shieldEquipment;

            // other special property of props
            if (m_Props != null && m_Props.Contains(Props.enPropsType.Prop_LieYan))
            {
                shield += 100;
            }
            if(m_Props != null && m_Props.Contains(Props.enPropsType.Prop_GuangHuiZuJi))
            {
                shield += 100;
            }

            if (m_Props != null && m_Props.Contains(Props.enPropsType.Prop_Diving_Head) &&
                m_Props.Contains(Props.enPropsType.Prop_Diving_Wing))
            {
                shield += 200.0f;
            }
            // adjust by talents
            float fShieldBouns = 1;

            Talent lichang = GetTalent(Talent.enTalentType.enTalent_LiChang);
            if (lichang != null)
            {
                fShieldBouns *= 1.0f + lichang.TalentValue;
            }

            if (carriedBomb)
                fShieldBouns *= 0.4f;

            //公会奖励：护盾增加
            if (GameApp.GetInstance().GetGameData().CheckGuildReward(Guild.GuildReward.ShieldAdd))
            {
                fShieldBouns *= 1.05f;
            }

            shield *= fShieldBouns;
            m_MaxShield = shield;
        }

        public float GetShield()
        {
            return m_Shield;
        }

        // return the result of set method
        public float SetShield(float shield)
        {
            m_Shield = shield;

            // death match, notify other players that the shield has been changed
            if ( GameApp.GetInstance().GetGameData().IsNetPlayMode && GameApp.GetInstance().GetGameScene().IsMaster(this) )
            {
                GameSetup.Instance.ReqSyncPlayerInfo2Value(GameSetup.NPlayerDataType.E_HP, this.HP, this.m_Shield);
            }

            return m_Shield;
        }

        public float GetMaxShield()
        {
            return m_MaxShield;
        }

        // only self
        public void CalcShieldSelfRestoreSpeed()
        {
            // Regeneration stays at 0 until more than the avatar's delay has passed since the last
            // hit; Prop_GuangHuiZuJi shortens the delay by 0.5 s. After that it is the avatar's
            // percent plus KuaiSuHuiFu.
            float speed = 0.0f;

            // using startron's setting
            float shieldRestoreTimeLimit = m_Avatar.ShieldRestoreTimeLimit;
            // star light property
            if (m_Props != null)
            {
                if (m_Props.Contains(Props.enPropsType.Prop_GuangHuiZuJi)) shieldRestoreTimeLimit -= 0.5f;
            }
                

            // shield reset condition
            if (Time.time - m_LastHittedTime > shieldRestoreTimeLimit)
            {
                speed = m_Avatar.ShieldRestorePercent;
                // ShieldOn plays only on the step where regeneration restarts, because the
                // previous speed was 0.
                if (m_LastShieldSelfRestoreSpeed == 0.0f)
                {
                    // shield reset effect
                    ShieldOn();
                }
            }


            // kuaisuhuifu (fast reactivity)
            if (speed > 0)
            {
                Talent talentKuaiSuHuiFu = GetTalent(Talent.enTalentType.enTalent_KuaiSuHuiFu);
                if (talentKuaiSuHuiFu != null)
                    speed += talentKuaiSuHuiFu.TalentValue;
            }

            m_ShieldSelfRestoreSpeed = speed;
            m_LastShieldSelfRestoreSpeed = m_ShieldSelfRestoreSpeed;
        }

        public void SpawnPlayer(Vector3 vec)
        {
            // Moves the object, restores the selectable layer and idles. HP and shield are not
            // reset here.
            playerObject.transform.position = vec;
            playerObject.layer = (int)Layers.Player;
            SetState(IDLE_STATE);
        }

        /// <summary>
        /// Starts the revival protection first. When the scene reports an equip-set change, stats
        /// and networking are skipped here. Otherwise HP, stamina and shield refill to fresh maxima
        /// and the weapon reloads. For the master in network play it then restores camera and
        /// input, syncs, optionally moves to a spawn point and announces the position.
        /// </summary>
        public void Revival(bool bIsCurrentPos = true)
        {
            m_fRevivalInvincibleTimer = 0.0f;

            if(GameApp.GetInstance().GetGameScene().CheckChangeEquipSet())
            {
            }
            else
            {
                // reset stats
                CalcMaxHp();
                HP = maxHp;
                CalcMaxStamina();
                // After OnDead stamina is 0, so this raises it. The setter's HuoLiChongXian heal
                // only runs on a drop and does not fire here.
                Stamina = m_MaxStamina;
                CalcMaxShield();
                m_Shield = m_MaxShield;
                GetWeapon().Reload();

                // Only master client send the message to let other peers know
                if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Local && GameApp.GetInstance().GetGameScene().IsMaster(this))
                {
                    GameScene gameScene = GameApp.GetInstance().GetGameScene();
                    TPSSimpleCameraScript gameCamera = gameScene.GetCamera() as TPSSimpleCameraScript;
                    gameCamera.SetFOVType(TPSSimpleCameraScript.enTPSCameraFOVType.NormalFOVType);
                    if (this.InputController == null)
                    {
                        this.InputController = gameScene.GameUI.CurInputController;
                        gameCamera.SetTarget(this.GetTransform());
                        gameCamera.CameraRotation = Vector2.zero;
                    }

                    GameSetup.Instance.ReqSyncPlayerInfo2Value(GameSetup.NPlayerDataType.E_HP, this.HP, this.m_Shield);

                    // Moving to a spawn point also forces the camera's horizontal angle to the new
                    // facing.
                    if (!bIsCurrentPos)
                    {
                        int posId = GameSetup.Instance.GetPosId(m_iNGroupID);
                        Transform trans = PlayerManager.Instance.GetPlayerSpawnPoint(GameApp.GetInstance().GetGameData().CurPlayMode, m_iNGroupID, posId, true, true);
                        playerObject.transform.position = trans.position;
                        playerObject.transform.rotation = trans.rotation;
                        ((TPSSimpleCameraScript)GameApp.GetInstance().GetGameScene().GetCamera()).ForceSetAngleH(true, playerTransform.rotation.eulerAngles.y);
                    }
                    // The position is sent as "x,y,z" with invariant culture, so a locale with
                    // comma decimals cannot add extra commas, as in "12.5,0,-3".
                    GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_PlayerALive, playerObject.transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + playerObject.transform.position.y.ToString(CultureInfo.InvariantCulture) + "," + playerObject.transform.position.z.ToString(CultureInfo.InvariantCulture));
                }
            }

            // reset layer
            if (playerObject.layer != (int)Layers.Player)
            {
                // All three branches set the Player layer.
                if (GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.Local)
                {
                    playerObject.layer = (int)Layers.Player;
                }
                else if (PlayerManager.Instance.GetPlayerClass() == this)
                {
                    playerObject.layer = (int)Layers.Player;
                }
                else
                {
                    playerObject.layer = (int)Layers.Player;
                }                    
            }
            ShowRevivalEffect();
            SetState(IDLE_STATE);
        }

        /// <summary>
        /// The effect sits 0.65 units up and lives for m_fRevivalInvincibleTime, 7 s by default.
        /// Its particles fade to alpha 0 over 0.5 s after that same delay, so they mark the
        /// protection window. Players at Level 8 or below also get the newbie buff effect after 1.5
        /// s.
        /// </summary>
        private void ShowRevivalEffect()
        {
            GameObject effectRevival = GameObject.Instantiate(PrefabCache.Load<GameObject>("Misc/RevivalEffect"), PlayerObject.transform.position, Quaternion.identity) as GameObject;
            effectRevival.transform.parent = PlayerObject.transform;
            effectRevival.transform.localPosition = new Vector3(0, 0.65f, 0);
            TimerDestroyScript effTimer = effectRevival.AddComponent<TimerDestroyScript>();
            effTimer.m_Life = m_fRevivalInvincibleTime;
            
            if (GameApp.GetInstance().GetGameData().Level <= 8)
            {
                ShowNewBieBuffEffect(1.5f);
            }
            float fHideTime = 0.5f;
            ParticleSystem[] p = effectRevival.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < p.Length; i++)
            {
                iTween.ColorTo(p[i].gameObject, iTween.Hash("a", 0, "delay", m_fRevivalInvincibleTime, "time", fHideTime));
            }

            TAudioController effAudio = effectRevival.AddComponent<TAudioController>();
            effAudio.PlayAudio("UI_reborn");

            if (GameApp.GetInstance().GetGameData().IsNetPlayMode && GameApp.GetInstance().GetGameScene().IsMaster(this) && m_ReviveEffect != null)
            {
                m_ReviveEffect.SetActive(true);
                AnimationUtil.PlayAnimate(m_ReviveEffect, "UpsideDown", WrapMode.Loop, 3.0f);
                if (m_ReviveEffect.GetComponent<AnimationTimer>() != null)
                {
                    m_ReviveEffect.GetComponent<AnimationTimer>().AnimationEndEvent = delegate()
                    {
                        AnimationUtil.Stop(m_ReviveEffect, "UpsideDown");
                        m_ReviveEffect.SetActive(false);
                    };
                }
            }
        }

        public void PlayAudio(string strAudio)
        {
            // Requires a TAudioController on the player object.
            TAudioController script = PlayerObject.GetComponent<TAudioController>();
            script.PlayAudio(strAudio);
        }

        public void StopAudio(string strAudio)
        {
            TAudioController script = PlayerObject.GetComponent<TAudioController>();
            script.StopAudio(strAudio);
        }

        /// <summary>
        /// The effect lasts as long as the root particle system if there is one, otherwise 1 s. The
        /// master also reports a shield-restore task message.
        /// </summary>
        public void ShieldOn()
        {
            GameObject goShield = GameObject.Instantiate(PrefabCache.Load<GameObject>("Misc/PlayerShieldOnEffect"), Vector3.zero, Quaternion.identity) as GameObject;
            goShield.transform.parent = PlayerObject.transform;
            goShield.transform.localPosition = new Vector3(0, 1.0f, 0);
            TimerDestroyScript effTimer = goShield.AddComponent<TimerDestroyScript>();
            effTimer.m_Life = 1.0f;

            ParticleSystem particleSys = goShield.GetComponent<ParticleSystem>();
            if (particleSys != null)
            {
                effTimer.m_Life = particleSys.duration;
            }

            PlayAudio("sfx_amour_heal");
            if (GameApp.GetInstance().GetGameScene().IsMaster(this))
            {
                GameApp.GetInstance().GetGameData().HandleTaskMessage(Task.enTaskMessageType.TaskMessage_ShieldRestoreAfterBroken);
            }
        }

        /// <summary>
        /// Same effect lifetime rule as ShieldOn, with no sound and no task message.
        /// </summary>
        public void ShieldBroken()
        {
            GameObject goShield = GameObject.Instantiate(PrefabCache.Load<GameObject>("Misc/PlayerShieldBrokenEffect"), Vector3.zero, Quaternion.identity) as GameObject;
            goShield.transform.parent = PlayerObject.transform;
            goShield.transform.localPosition = new Vector3(0, 1.0f, 0);
            TimerDestroyScript effTimer = goShield.AddComponent<TimerDestroyScript>();
            effTimer.m_Life = 1.0f;

            ParticleSystem particleSys = goShield.GetComponent<ParticleSystem>();
            if (particleSys != null)
            {
                effTimer.m_Life = particleSys.duration;
            }
        }

        #region skill logic
        public enum SkillInputSignal
        {
            Down,           // down the button
            Up,             // up the button
        }
        #region skill active

        /// <summary>
        /// Starts the skill only when it exists and CanUse allows it. For Avatar_008 special
        /// property 4, each start raises max shield by 10% and compounds: 200, 220, then 242, until
        /// CalcMaxShield recomputes it. The master in network play announces the start with the
        /// type cast to float.
        /// </summary>
        public bool SkillStart(Skill.enSkillType type)
        {
            Skill skill = GetSkill(type);
            if (skill != null && skill.CanUse())
            {
                if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_008, 4, m_Avatar.AvtType, m_Avatar.AvtLevel))
                {
                    m_MaxShield += (m_MaxShield * 0.1f);
                }

                skill.HandleSkillInput(true);
                if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Local && GameApp.GetInstance().GetGameScene().IsMaster(this))
                    GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_SkillStart, (float)type);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stops only a skill that reports Started, so stopping an idle skill returns false and
        /// sends nothing.
        /// </summary>
        public bool SkillStop(Skill.enSkillType type)
        {
            Skill skill = GetSkill(type);
            if (skill != null && skill.Started)
            {
                skill.HandleSkillInput(false);
                if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Local && GameApp.GetInstance().GetGameScene().IsMaster(this))
                    GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_SkillStop, (float)type);
                return true;
            }
            return false;
        }

        #endregion


        #endregion
        //knife weapon attack
        public void UseKnifeAttack()
        {
            // Switches to the first knife in the weapon list if another weapon is held, then fires
            // through the shoot or run-and-shoot state depending on movement. DoLogic drops IsFire
            // again after 0.1 s. Does nothing without a knife.
            Weapon weapon_knifeAttack = null;
            foreach (Weapon w in GetWeapons())
            {
                if (w.GetWeaponType() == WeaponType.Knife)
                {
                    weapon_knifeAttack = w;
                    break;
                }
            }

            if (weapon_knifeAttack != null)
            {
                bool bNoneChangeWeapon = GetWeapon().GetWeaponType() == WeaponType.Knife;
                if (!bNoneChangeWeapon)
                {
                    ChangeWeapon(weapon_knifeAttack.GetWeaponCategory());
                }
                IsFire = true;
                UsingKnifeWeapon = true;
                if (IsMove) SetState(RUNSHOOT_STATE);
                else SetState(SHOOT_STATE);
                m_TempFireStartTime = Time.time;
            }
        }

        /// <summary>
        /// Hands the throw to the skill that matches the current state: frag grenade, assassinate
        /// doll, GingerMan grenade or hunter mark. Any other state ignores the call.
        /// </summary>
        public void ThrowGrenade()
        {
            if (playerState == THROWGRENADE_STATE)
            {
                Skill skill = GetSkill(Skill.enSkillType.Skill_FragGrenade);
                if (skill != null)
                {
                    ((SkillFragGrenade)skill).ThrowGrenade();
                }
            }
            else if (playerState == ASSASSINATE_STATE)
            {
                Skill skill = GetSkill(Skill.enSkillType.Skill_Assassinate);
                if (skill != null)
                {
                    ((SpecialSkillAssassinate)skill).ThrowDoll();
                }
            }
            else if (playerState == GingerManThrowGrenadeState)
            {
                Skill skill = GetSkill(Skill.enSkillType.GingerMan_Skill02);
                if (skill != null)
                {
                    ((SpecialSkillGingerManSkill02)skill).ThrowGrenade();
                }
            }
            else if (playerState == hunter_mask_state_)
            {
                Skill skill = GetSkill(Skill.enSkillType.Hunter_Skill01);
                if (skill != null)
                {
                    (skill as SpecialSkillHunterMark).ThrowItem();
                }
            }
        }

        public void GenerateKnifeAttackTrail()
        {
            if (m_Weapon is WeaponPlayerKnife)
            {
                (m_Weapon as WeaponPlayerKnife).CreateKnifeTrail();
            }
        }

        public void ProtossShootBullet()
        {
            if (m_Weapon.GetWeaponCategory() == WeaponCategory.Weapon_068)
                (m_Weapon as WeaponEnemyProtoss).ShootBullet();
        }

        public void ProtossThrowEnergyShell()
        {
            if (playerState == FuChouTianShi_STATE)
                (playerState as PlayerFuChouTianShiState_Protoss).ThrowEnergyShell();
        }

        public void GingerManSkill01End()
        {
            if (playerState == GingerManSprintState)
                (playerState as PlayerGingerManSprintState).JumpEnd();
        }

        /// <summary>
        /// Applies every on-kill bonus: the ZhiJue flag, the prop kill stacks and set bonuses, the
        /// snowman stacks, then speed and crit refresh. It also applies the ShaLu heal,
        /// Avatar_006/008/013 effects, Santa Claus re-arming and cooldown resets for several
        /// avatars.
        /// </summary>
        public void KillOther()
        {
            m_bTalentZhiJueKills = true;

            // 谷歌感恩节怪物装备属性
            if (m_Props != null && (
                m_Props.Contains(Props.enPropsType.Prop_KongBuMianRong) ||
                m_Props.Contains(Props.enPropsType.Prop_HalloweenDayItem1) ||
                m_Props.Contains(Props.enPropsType.Prop_HalloweenDayItem3) ||
                m_Props.Contains(Props.enPropsType.Prop_HalloweenDayItem6) ||
                m_Props.Contains(Props.enPropsType.Prop_HalloweenDayItem7) ||
                m_Props.Contains(Props.enPropsType.Prop_AntlerHeaddress1) ||
                m_Props.Contains(Props.enPropsType.Prop_AntlerHeaddress2) ||
                m_Props.Contains(Props.enPropsType.Prop_AntlerHeaddress3) ||
                m_Props.Contains(Props.enPropsType.Prop_ChristmasHat1) ||
                m_Props.Contains(Props.enPropsType.Prop_ChristmasHat2) ||
                m_Props.Contains(Props.enPropsType.Prop_ChristmasHat3) ||
                m_Props.Contains(Props.enPropsType.Prop_FunnyHat1) ||
                m_Props.Contains(Props.enPropsType.Prop_FunnyHat2) ||
                m_Props.Contains(Props.enPropsType.Prop_FunnyHat3) ||
                m_Props.Contains(Props.enPropsType.Prop_Death_Head) ||
                m_Props.Contains(Props.enPropsType.Prop_Frankenstein_Head) ||
                m_Props.Contains(Props.enPropsType.Prop_Clown_Head) ||
                m_Props.Contains(Props.enPropsType.Prop_Devil_Head) ||
                m_Props.Contains(Props.enPropsType.Prop_Ghost_Head) ||
                m_Props.Contains(Props.enPropsType.Prop_Pirate_Head) ||
                m_Props.Contains(Props.enPropsType.Prop_ChristmasSnowMan_Head) ||
                m_Props.Contains(Props.enPropsType.Prop_JingJu_Head)))
            {
                // Any one listed prop adds 0.05 damage and 0.01 crit per kill, with no cap until
                // OnDead.
                m_PropsKongbumianrongDamagePerAdditive += 0.05f;
                m_PropsKongbumianrongCritPerAdditive += 0.01f;

                ///// 【玩家可获得的属性奖励道具（Clown）】
                if (m_Props.Contains(Props.enPropsType.Prop_Clown_Head) &&
                    m_Props.Contains(Props.enPropsType.Prop_Clown_Wing))
                {
                    // Random.Range(0, 3) with ints yields 0, 1 or 2. These give a heal of 20% of
                    // max HP, a 5-second damage buff of 0.5, or a 5-second speed buff of 0.5.
                    m_Prop_Clown_RandomValue = UnityEngine.Random.Range(0, 3);
                    if (m_Prop_Clown_RandomValue == 0)
                    {
                        hp = hp + (0.2f * maxHp);
                        hp = Mathf.Clamp(hp, 0, maxHp);
                    }
                    else if (m_Prop_Clown_RandomValue == 1)
                    {
                        AddDamageBuff(0.5f, 5.0f);
                    }
                    else if (m_Prop_Clown_RandomValue == 2)
                    {
                        AddWalkSpeedBuff(0.5f, 5.0f);
                    }
                }

                ///// 【玩家可获得的属性奖励道具（Devil）】
                if (m_Props.Contains(Props.enPropsType.Prop_Devil_Head) &&
                    m_Props.Contains(Props.enPropsType.Prop_Devil_Wing))
                {
                    // Adds 70 max HP per kill up to 350, which takes five kills, and recomputes
                    // the maximum before adding 70 current HP.
                    m_Prop_Devil_MaxHpAdditive += 70;
                    m_Prop_Devil_MaxHpAdditive = Mathf.Clamp(m_Prop_Devil_MaxHpAdditive, 0, 350);
                    CalcMaxHp();
                    hp += 70.0f;
                    hp = Mathf.Clamp(hp, 0, maxHp);
                }

                ///// 【玩家可获得的属性奖励道具（Ghost）】
                if (m_Props.Contains(Props.enPropsType.Prop_Ghost_Head) &&
                    m_Props.Contains(Props.enPropsType.Prop_Ghost_Wing))
                {
                    // The ghost and pirate buffs restart their 6-second windows on every kill.
                    m_bGhost = true;
                    m_bGhostStartTime = Time.time;
                }
                ///// 【玩家可获得的属性奖励道具（血魔附体-pvp）】
                if (m_Props.Contains(Props.enPropsType.Prop_Pirate_Head) &&
                    m_Props.Contains(Props.enPropsType.Prop_Pirate_Wing))
                {
                    m_bPirate = true;
                    m_bPirateStartTime = Time.time;
                }

                ///// 【玩家可获得的属性奖励道具（Christmas-pvp）】
                if (m_Props.Contains(Props.enPropsType.Prop_FunnyHat3) && m_Props.Contains(Props.enPropsType.Prop_ChristmasTree_Wing))
                {
                    // The Christmas sets give a 6-second damage buff of 0.3, a 50 max HP stack
                    // capped at 350, or a 5-second damage avoid buff of 0.8.
                    AddDamageBuff(0.3f, 6.0f);
                }
                if (m_Props.Contains(Props.enPropsType.Prop_FunnyHat1) && m_Props.Contains(Props.enPropsType.Prop_Bear_Wing))
                {
                    m_Prop_ChristmasTree_MaxHpAdditive += 50;
                    m_Prop_ChristmasTree_MaxHpAdditive = Mathf.Clamp(m_Prop_ChristmasTree_MaxHpAdditive, 0, 350);
                    CalcMaxHp();
                    hp += 50.0f;
                    hp = Mathf.Clamp(hp, 0, maxHp);
                }
                if (m_Props.Contains(Props.enPropsType.Prop_ChristmasSnowMan_Head) && m_Props.Contains(Props.enPropsType.Prop_ChristmasSnowMan_Wing))
                {
                    AddDamageAvoidBuff(0.8f, 5);
                }       
            }

            ////星光属性
            //杀敌叠加雪人技能移动速度（最大叠加5层）
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_011, 2, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                // The speed stack grows by 0.1 only while the new sum stays at or below 0.5.
                if (m_snowmanWalkSpeedPerAdditive + 0.1f <= 0.5f)
                {
                    m_snowmanWalkSpeedPerAdditive += 0.1f;
                }  
            }

            //击杀目标每次只增加技能伤害数值
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_011, 4, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                // The damage stack grows in steps of 0.15 while the sum stays at or below 1.0. Six
                // kills reach 0.9, and later kills add nothing.
                if (m_snowmanDamagePerAdditive + 0.15f <= 1.0f)
                {
                    m_snowmanDamagePerAdditive += 0.15f;
                }
            }

            // update values of being killing other player
            CalcWalkSpeed();
            // Speed and crit are recomputed because the ZhiJue flag and the stacks just changed.
            // ShaLu adds HP through the setter without a clamp.
            CalcCritProbability();
            Talent talentShaLu = GetTalent(Talent.enTalentType.enTalent_ShaLu);
            if (talentShaLu != null)
                HP += talentShaLu.TalentValue;

            // new avatar special effects
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_006, 4, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                // Each kill raises the Avatar_006 kill count, and CalcMaxHp turns it into 10% more
                // max HP per kill. Current HP is not raised.
                m_Avatar006KillOtherCount++;
                CalcMaxHp();
            }

            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_008, 2, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                // Heals 25% of max HP, rounded, through GetHealed, which clamps and syncs.
                GetHealed(Mathf.RoundToInt(maxHp * 0.25f));
            }

            Skill skillSantaClaus = GetSkill(Skill.enSkillType.Skill_SantaClaus);
            if (skillSantaClaus != null)
            {
                (skillSantaClaus as SpecialSkillSantaClaus).SetCanUse();
            }

            // fangdiantuansu skill, shield recover
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_013, 2, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                // Recomputes and refills the shield, which undoes any compounding from SkillStart
                // or shrinking from OnHit.
                CalcMaxShield();
                SetShield(m_MaxShield);
            }
            Skill skillAvatar013 = GetSkill(Skill.enSkillType.Skill_Avatar013);
            if (skillAvatar013 != null && skillAvatar013.Started)
            {
                GetHealed(Mathf.RoundToInt(maxHp * 0.35f));
            }

            // Skill_TimeTravel
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_015, 6, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                // For these avatars every individual skill's cooldown is cleared on each kill.
                foreach (Skill skill in m_IndividualSkills)
                {
                    skill.KillCD();
                }
            }

            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_017, 6, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                foreach (Skill skill in m_IndividualSkills)
                {
                    skill.KillCD();
                }
            }

            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_020, 4, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                foreach (Skill skill in m_IndividualSkills)
                {
                    skill.KillCD();
                }
            }

            // 击杀目标时所使用的技能CD大幅度减少
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_021, 6, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                foreach (Skill skill in m_IndividualSkills)
                {
                    skill.KillCD();
                }
            }
        }

        /// <summary>
        /// Picks the first complete head-and-wing pair in the order below and spawns its effect 1
        /// unit above the player. The path is "PropsEffect/" plus the enum name, so the Devil pair
        /// loads "PropsEffect/Prop_Devil_Head". Clown appends _0, _1 or _2 from clown_randomValue,
        /// and the FunnyHat3 pair loads "PropsEffect/Prop_ChristmasTree". The master sends the type
        /// with m_Prop_Clown_RandomValue.
        /// </summary>
        public void CreatePropsBuff(int clown_randomValue = 0)
        {
            string strPath = "PropsEffect/";
            Props.enPropsType propsType = Props.enPropsType.None;
            if (m_Props.Contains(Props.enPropsType.Prop_Clown_Head) && m_Props.Contains(Props.enPropsType.Prop_Clown_Wing))
            {
                if (clown_randomValue == 2)
                {
                    strPath += Props.enPropsType.Prop_Clown_Head + "_2";
                }
                else if (clown_randomValue == 1)
                {
                    strPath += Props.enPropsType.Prop_Clown_Head + "_1";
                }
                else
                {
                    strPath += Props.enPropsType.Prop_Clown_Head + "_0";
                }
                propsType = Props.enPropsType.Prop_Clown_Head;
            }
            else if (m_Props.Contains(Props.enPropsType.Prop_Devil_Head) && m_Props.Contains(Props.enPropsType.Prop_Devil_Wing))
            {
                strPath += Props.enPropsType.Prop_Devil_Head;
                propsType = Props.enPropsType.Prop_Devil_Head;
            }
            else if (m_Props.Contains(Props.enPropsType.Prop_Ghost_Head) && m_Props.Contains(Props.enPropsType.Prop_Ghost_Wing))
            {
                strPath += Props.enPropsType.Prop_Ghost_Head;
                propsType = Props.enPropsType.Prop_Ghost_Head;
            }
            else if (m_Props.Contains(Props.enPropsType.Prop_Pirate_Head) && m_Props.Contains(Props.enPropsType.Prop_Pirate_Wing))
            {
                strPath += Props.enPropsType.Prop_Pirate_Head;
                propsType = Props.enPropsType.Prop_Pirate_Head;
            }
            else if (m_Props.Contains(Props.enPropsType.Prop_FunnyHat3) && m_Props.Contains(Props.enPropsType.Prop_ChristmasTree_Wing))
            {
                strPath += "Prop_ChristmasTree";
                propsType = Props.enPropsType.Prop_FunnyHat3;
            }

            if (propsType != Props.enPropsType.None)
            {
                GameObject Obj = (GameObject)GameObject.Instantiate(PrefabCache.Load<GameObject>(strPath));
                Obj.transform.position = this.GetTransform().position + this.GetTransform().up * 1.0f;
                Obj.transform.rotation = Quaternion.identity;

                if (Obj.GetComponent<PropsBuffScript>() != null)
                {
                    Obj.GetComponent<PropsBuffScript>().Init(this.NetID);
                }

                /////玩家状态道具信息通知服务器端--通知给其他角色-有新的状态道具信息
                if (GameApp.GetInstance().GetGameScene().IsMaster(this))
                {
                    GameSetup.Instance.SendOwenPropsBuffItem(propsType, m_Prop_Clown_RandomValue);
                }
            }
        }

        /// <summary>
        /// Spawns the kill effect 1.2 units above the player found by killOtherID, and does nothing
        /// if that player or its transform is gone. It is reported to the server from whichever
        /// instance calls it.
        /// </summary>
        public void CreateKillOtherBuff(int killOtherID)
        {
            string strPath = "PropsEffect/";
            Props.enPropsType propsType = Props.enPropsType.None;
            if (m_Props.Contains(Props.enPropsType.Prop_Death_Head) && m_Props.Contains(Props.enPropsType.Prop_Death_Wing))
            {
                strPath += Props.enPropsType.Prop_Death_Head;
                propsType = Props.enPropsType.Prop_Death_Head;
            }
            else if (m_Props.Contains(Props.enPropsType.Prop_Frankenstein_Head) && m_Props.Contains(Props.enPropsType.Prop_Frankenstein_Wing))
            {
                strPath += Props.enPropsType.Prop_Frankenstein_Head;
                propsType = Props.enPropsType.Prop_Frankenstein_Head;
            }
            else if (m_Props.Contains(Props.enPropsType.Prop_BlackAngel))
            {
                strPath += Props.enPropsType.Prop_BlackAngel;
                propsType = Props.enPropsType.Prop_BlackAngel;
            }

            if (propsType != Props.enPropsType.None)
            {
                Player player = PlayerManager.Instance.GetRecipient(killOtherID);
                if (player != null && player.GetTransform() != null)
                {
                    GameObject Obj = (GameObject)GameObject.Instantiate(PrefabCache.Load<GameObject>(strPath));
                    Obj.transform.position = player.GetTransform().position + player.GetTransform().up * 1.2f;
                    Obj.transform.rotation = Quaternion.identity;

                    if (Obj.GetComponent<PropsBuffScript>() != null)
                    {
                        Obj.GetComponent<PropsBuffScript>().Init(this.NetID);
                    }

                    /////玩家状态道具信息通知服务器端--通知给其他角色-有新的状态道具信息
                    GameSetup.Instance.SendPropsBuffItem(propsType, Obj.transform.position);
                }
            }
        }
        
        /// <summary>
        /// Adds max shield times the restore speed times the step, clamped to the maximum. With a
        /// max of 200, a speed of 0.1 and a step of 0.02, it adds 0.4 per step and refills an empty
        /// shield in 10 s.
        /// </summary>
        protected void UpdateShield(float deltaTime)
        {
            CalcShieldSelfRestoreSpeed();

            float pre = m_Shield;
            m_Shield += m_MaxShield * m_ShieldSelfRestoreSpeed * deltaTime;
            m_Shield = Mathf.Clamp(m_Shield, 0.0f, m_MaxShield);

            // sync shield
            if (pre < m_MaxShield && m_Shield >= m_MaxShield)
            {
                // Syncs only on the step that fills the shield, not on each increment.
                GameSetup.Instance.ReqSyncPlayerInfo2Value(GameSetup.NPlayerDataType.E_HP, this.HP, this.m_Shield);
            }
        }

        /// <summary>
        /// Recomputes speed every step for any player owning a sprint skill, which picks up sprint
        /// direction and buff changes. Players without one keep the last computed speed.
        /// </summary>
        protected void UpdateWalkSpeed(float deltaTime)
        {
            // player is sprinting
            Skill sprintSkill = GetSkill(Skill.enSkillType.Skill_Sprint);
            if (sprintSkill != null)
            {
                CalcWalkSpeed();
            }
        }

        #region IWeaponOwner implement
        public  Player GetOwnerPlayer()
        {
            return this;
        }
        public GameObject GetOwnerGameObject()
        {
            return PlayerObject;
        }

        public void SetWeaponAimFarTarget(Vector3 pos)
        {
            // The weapon's far aim point becomes the body look target.
            BodyLoopPosition = pos;
        }

        public void OneShoot()
        {
            // Only the master's camera zooms on a shot. Avatar_003 special property 6 then arms
            // two forced crits for the next hits.
            if (GameApp.GetInstance().GetGameScene().IsMaster(this))
                ((TPSSimpleCameraScript)gameCamera).FireZoom();

            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_003, 6, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                m_Avatar003Next2TimesMustCritCount = 2;
            }
        }

        /// <summary>
        /// The JieNeng value is the chance a shot costs nothing: at 0.2, any roll of 0.2 or less
        /// keeps the ammo.
        /// </summary>
        public bool CheckSpendBullet()
        {
            bool bSpendBullet = true;

            // jiengnengtechnology, fire but not spend bullets
            Talent talentJieNeng = GetTalent(Talent.enTalentType.enTalent_JieNeng);
            if (talentJieNeng != null)
            {
                float percentFakeFire = talentJieNeng.TalentValue;
                float percentTest = UnityEngine.Random.Range(0.0f, 1.0f);
                if (percentTest <= percentFakeFire)
                {
                    bSpendBullet = false;
                }
            }

            return bSpendBullet;
        }

        /// <summary>
        /// 0 or less when idle. Holds how many more guaranteed multi-shot rolls remain after an
        /// Avatar_002 trigger.
        /// </summary>
        private int m_HuangJinBiaoKeFireCount = -1;
        // handhun gun fire pill, default is 1
        public int GetFireBulletCountOfHandGun()
        {
            // Returns 1 unless a handgun with HuangJinBiaoKe triggers; then it returns 3 or 4 with
            // equal odds. The talent value is the trigger chance. Avatar_002 special property 4
            // has a 10% chance to raise that chance to 1 for this shot and the next two.
            int iFireBulletCount = 1;

            // 黄金镖客-手枪（一定概率改成每次射击3或4颗子弹）
            if (GetWeapon().GetWeaponType() == WeaponType.Handgun)
            {
                Talent talentHuangJinBiaoKe = GetTalent(Talent.enTalentType.enTalent_HuangJinBiaoKe);
                if (talentHuangJinBiaoKe != null)
                {
                    float lv1Per = talentHuangJinBiaoKe.TalentValue; // 概率

                    // avatar DU09
                    if (m_HuangJinBiaoKeFireCount > 0)
                    {
                        m_HuangJinBiaoKeFireCount--;
                        lv1Per = 1;
                    }
                    else if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_002, 4, m_Avatar.AvtType, m_Avatar.AvtLevel) && UnityEngine.Random.Range(0.0f, 1.0f) < 0.1f)
                    {
                        lv1Per = 1;
                        m_HuangJinBiaoKeFireCount = 2;
                    }

                    if (UnityEngine.Random.Range(0.0f, 1.0f) < lv1Per)
                    {
                        // Random.Range(0, 100) with ints yields 0 to 99, so values below 50 split
                        // the outcomes evenly.
                        iFireBulletCount = UnityEngine.Random.Range(0, 100) < 50 ? 3 : 4;
                    }
                }
            }
            return iFireBulletCount;
        }

        //伤害增幅
        public float CalcWeaponDamage(float oriDamage)
        {
            // Only Avatar_005 special property 2 changes weapon damage here, adding 20% for heavy
            // and submachine guns.
            float damage = oriDamage;

            //火力全开-伤害增幅
            if (Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_005, 2, m_Avatar.AvtType, m_Avatar.AvtLevel))
            {
                if (m_Weapon.GetWeaponType() == WeaponType.HeavyGun || m_Weapon.GetWeaponType() == WeaponType.SubmachineGun)
                {
                    damage *= 1.2f;
                }
            }


            return damage;
        }

        // 按外援弹夹扩容额外计算弹夹数值
        public int GetWeaponAmmoCapacityAdditive()
        {
            // Extra magazine size from DanJiaKuoRong: the talent value as a fraction of capacity
            // plus a per-level bonus from the table.
            int iAdditive = 0;
            Talent talentDanJiaKuoRong = GetTalent(Talent.enTalentType.enTalent_DanJiaKuoRong);
            if (talentDanJiaKuoRong != null)
            {
                float f = talentDanJiaKuoRong.TalentValue;
                int[] lvData = new int[] { 1, 1, 2, 2, 3 }; // 每级对应的额外增加的子弹数
                int iLv = 1; // 额外增加的子弹数
                // Talent levels above 5 keep the default bonus of 1.
                if (talentDanJiaKuoRong.TalentLevel <= lvData.Length)
                {
                    iLv = lvData[talentDanJiaKuoRong.TalentLevel-1];
                }

                WeaponInfo info = m_Weapon.GetWeaponInfo();
                // 月光长蛇/高纯硫磺炸药-属于武器能源
                if (info.category != WeaponCategory.Weapon_068)
                {
                    // Weapon_068 gets nothing extra. A bullet weapon with capacity 30, value 0.1
                    // and level 3 gains 3 + 2 = 5. An energy weapon multiplies the level bonus by
                    // the energy per shot: 100 energy, 0.1, level 5 and 2 per shot gain 10 + 6 =
                    // 16.
                    if (info.ammoCapacity > 0)
                    {
                        iAdditive = Mathf.FloorToInt(info.ammoCapacity * f) + iLv;
                    }
                    else if (info.ammoEnergyCapacity > 0)
                    {
                        iAdditive = Mathf.FloorToInt(info.ammoEnergyCapacity * f) + iLv * info.ammoEnergyShotAmount; 
                    }
                }
            }
            return iAdditive;
        }


        #endregion

        #region 处理与好友模式下的玩家交互的方法
        public bool GetAimTargetIsTeam(GameObject obj)
        {
            bool bRet = false;
            // Only the team death-match modes count teammates; in every other mode the result is
            // false.
            if (GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team
                || GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_ShaLu
                || GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_DouNiu
                || GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_KOH
                || GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_BOMB)
            {
                Player tmpPlayer = PlayerManager.Instance.GetRecipientByObj(obj);
                if(tmpPlayer!=null)
                {
                    if(this.m_iNGroupID == tmpPlayer.m_iNGroupID)
                    {
                        bRet = true;
                    }
                }
            }
            return bRet;
        }
        #endregion

        public float CalcMoveSpeedAnimFac(float fac)
        {
            float result = fac;
            
            // Returns the factor unchanged.
            return result;
        }

        

        //寒冰炮
        public bool CheckFreezedByIceGun()
        {
            // False when no speed buff manager has been added yet.
            PlayerSpeedBuffManager component = playerObject.GetComponent<PlayerSpeedBuffManager>();
            if (component != null)
            {
                return component.ContainsFreezeDebuff();
            }
            return false;
        }

        /// <summary>
        /// For the frozen player itself, a -1 speed buff lasts the configured freeze time, which
        /// makes CalcWalkSpeed's factor 0. Every instance shows the ice effect, snapped to the
        /// terrain below by a 100-unit ray cast down from 3 units up. The effect is aligned to the
        /// ground normal and destroyed after the same time.
        /// </summary>
        public void OnIceGunFreeze(bool isSelf)
        {
            float stunTime = ConfigManager.Instance().GetDataConfig().GetWeaponInfo(WeaponCategory.Weapon_009, 0).attrFreezeTime;

            if (isSelf)
            {
                AddWalkSpeedBuff(-1, stunTime);
            }

            // freeze effect and sound effect

            GameObject goEffect = PrefabCache.Load<GameObject>("Misc/IceFreeze");
            GameObject goIceEffect = GameObject.Instantiate(goEffect) as GameObject;
            goIceEffect.transform.position = playerTransform.position;

            if (Utils.SoundOn)
            {
                // freeze other player start audio
                TAudioController script = goIceEffect.AddComponent<TAudioController>();
                script.useAuidoEvent = true;
                script.PlayAudio("Weap_alien_freeze_atk");
            }

            Quaternion normalQuat = Quaternion.identity;
            Ray hitRay = new Ray(playerTransform.position + Vector3.up * 3f, Vector3.down);
            RaycastHit info;
            if (Physics.Raycast(hitRay, out info, 100f, 1 << (int)Layers.Terrain))
            {
                normalQuat = Quaternion.LookRotation(Vector3.forward, info.normal);
                goIceEffect.transform.position = new Vector3(playerTransform.position.x, info.point.y, playerTransform.position.z);
            }
            goIceEffect.transform.rotation = normalQuat;

            GameObject.Destroy(goIceEffect, stunTime);
        }

        /// <summary>
        /// Needs a partner and a living player. It announces the portal, plays the exit sound and
        /// effect, registers on the entry portal, blocks the master's HUD and enters
        /// DOPORTAL_STATE. After 0.3 s it unregisters and, unless dead, moves 0.5 above the
        /// partner. After another 0.3 s it unblocks the HUD and returns to idle unless dead. A
        /// death during the first wait unblocks the HUD and stops.
        /// </summary>
        public IEnumerator OnPortal(PortalScript portal)
        {
            if (portal.Partner == null)
                yield break;

            if (playerState == DEAD_STATE)
                yield break;

            if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Local && GameApp.GetInstance().GetGameScene().IsMaster(this))
            {
                GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_DoPortal, (float)portal.ID);
            }

            //sound disappear start portal
            PlayAudio("sfx_portal_out");

            portal.AddPlayerStartPortal(this);

            if (GameApp.GetInstance().GetGameScene().IsMaster(this))
                GameApp.GetInstance().GetGameScene().GameUI.BlockHudUI();

            GameObject obj = (GameObject)GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/PortalEffect_Disappear"));
            obj.transform.position = playerTransform.position;

            SetState(DOPORTAL_STATE);

            yield return new WaitForSeconds(0.3f);
            portal.RemovePlayerStartPortal(this);
            if (playerState == DEAD_STATE)
            {
                if (GameApp.GetInstance().GetGameScene().IsMaster(this))
                    GameApp.GetInstance().GetGameScene().GameUI.UnBlockHudUI();            
                yield break;
            }

            if (portal.Partner != null)
            {
                playerTransform.position = portal.Partner.transform.position + Vector3.up * 0.5f;
                obj = (GameObject)GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/PortalEffect_Appear"));
                obj.transform.position = portal.Partner.transform.position;

                portal.Partner.AddPlayerEndPortal(this);
                portal.Partner.DoAfterPortal(this);
            }

            yield return new WaitForSeconds(0.3f);

            if (GameApp.GetInstance().GetGameScene().IsMaster(this))
                GameApp.GetInstance().GetGameScene().GameUI.UnBlockHudUI();

            if (playerState != DEAD_STATE)
                SetState(IDLE_STATE);
        }

        /// <summary>
        /// isDoPortal blocks a second transfer while one runs. The destination is chosen before
        /// waittingTime passes; then come the disappear effect and DOPORTAL_STATE. After time
        /// seconds the player moves to 0.5 above the point unless dead. The master's HUD is
        /// unblocked and the flag cleared on both outcomes.
        /// </summary>
        public IEnumerator TransferToSpawnPoint(float waittingTime, float time)
        {
            if (isDoPortal)
                yield break;

            isDoPortal = true;

            if (GameApp.GetInstance().GetGameScene().IsMaster(this))
                GameApp.GetInstance().GetGameScene().GameUI.BlockHudUI();

            Transform trans = PlayerManager.Instance.GetPlayerSpawnPoint(GameApp.GetInstance().GetGameData().CurPlayMode,
                m_iNGroupID, GameSetup.Instance.GetPosId(m_iNGroupID), false, false);

            yield return new WaitForSeconds(waittingTime);

            SetState(DOPORTAL_STATE);

            GameObject obj = (GameObject)GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/PortalEffect_Disappear"));
            obj.transform.position = playerTransform.position;

            yield return new WaitForSeconds(time);

            if (playerState == DEAD_STATE)
            {
                isDoPortal = false;
                if (GameApp.GetInstance().GetGameScene().IsMaster(this))
                    GameApp.GetInstance().GetGameScene().GameUI.UnBlockHudUI();
                yield break;
            }

            playerTransform.position = trans.position + Vector3.up * 0.5f;
            obj = (GameObject)GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/PortalEffect_Appear"));
            obj.transform.position = playerTransform.position;

            isDoPortal = false;

            if (playerState != DEAD_STATE)
            {
                if (GameApp.GetInstance().GetGameScene().IsMaster(this))
                    GameApp.GetInstance().GetGameScene().GameUI.UnBlockHudUI();

                SetState(IDLE_STATE);
            }
        }

        public bool IsShownInCamera()
        {
            // True when any child renderer reports isVisible, meaning some camera renders it.
            bool bAttack = false;
            Renderer[] rendererList = PlayerObject.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in rendererList)
            {
                if (r.isVisible)
                {
                    bAttack = true;
                    break;
                }
            }
            return bAttack;
        }

       /// <summary>
       /// Recalculate and set BestMedicalStationEntered
       /// </summary>
        public void ResetPlayerBestMedicalStation()
        {
            // Among the medical stations of same-group players that cover this position, keeps the
            // one with the highest AddHpPerSec. Ties keep the first found, and stations with a
            // rate of 0 are never chosen, which leaves null.
            MedicalStationScript bestMedicalStation = null;
            float maxAddHpPercentPerSec = 0;
            List<Player> listGroupPlayers = PlayerManager.Instance.GetRecipientPlayerList(true);
            foreach (Player p in listGroupPlayers)
            {
                if (p != null && p.m_iNGroupID == m_iNGroupID)
                {
                    Skill skillMedical = p.GetSkill(Skill.enSkillType.Skill_MedicalStation);
                    if (skillMedical != null && skillMedical.GetSkillItem() != null)
                    {
                        MedicalStationScript medicalStation = skillMedical.GetSkillItem() as MedicalStationScript;
                        if (medicalStation.CheckInBuffRange(playerTransform.position) && medicalStation.AddHpPerSec > maxAddHpPercentPerSec)
                        {
                            bestMedicalStation = medicalStation;
                            maxAddHpPercentPerSec = medicalStation.AddHpPerSec;
                        }
                    }
                }
            }
            BestMedicalStationEntered = bestMedicalStation;
        }

        public void CheckMedicalStationEffect(MedicalStationScript medicalStation)
        {
            // Heals only from the best station chosen above, so overlapping stations do not stack.
            // Max HP 500 at 0.05 heals 25 per call.
            if (medicalStation.CheckInBuffRange(playerTransform.position) && medicalStation == BestMedicalStationEntered)
            {
                GetHealed(Mathf.RoundToInt(maxHp * medicalStation.AddHpPerSec),"SkillEffect/Skill_SantaHeal");

                if (GameApp.GetInstance().GetGameScene().IsMaster(this))
                {
                    GameSetup.Instance.ReqSyncPlayerData(GameSetup.NPlayerDataType.E_MedicalStationAddHP);
                }
            }
        }
        private MedicalStationScript BestMedicalStationEntered;

        public void ShowNewBieBuffEffect(float waittingTime)
        {
            // Runs the coroutine on an UpdateManager added on first use, so it stops if the player
            // object is destroyed.
            UpdateManager update = playerObject.GetComponent<UpdateManager>();
            if (null == update)
            {
                update = playerObject.AddComponent<UpdateManager>();
            }

            update.StartCoroutine(DoShowNewBieBuffEffect(waittingTime));
        }

        private IEnumerator DoShowNewBieBuffEffect(float waittingTime)
        {
            // Shows attack_up for 2 s and destroys it, then shows hp_up and waits another 2 s.
            if (waittingTime > 0)
            {
                yield return new WaitForSeconds(waittingTime);
            }
            GameObject effect = GameObject.Instantiate(Resources.Load("SkillEffect/attack_up"), playerObject.transform.position, Quaternion.identity) as GameObject;
            effect.transform.parent = playerObject.transform;
            yield return new WaitForSeconds(2.0f);
            GameObject.Destroy(effect);

            effect = GameObject.Instantiate(Resources.Load("SkillEffect/hp_up"), playerObject.transform.position, Quaternion.identity) as GameObject;
            effect.transform.parent = playerObject.transform;
            yield return new WaitForSeconds(2.0f);
        }

        ////猎人(Hunter)特征
        public Player marked_player
        {
            get { return marked_player_; }
            set
            {
                // Ignored while this player is dead. Setting a player stamps the time DoLogic uses
                // to clear it after 15 s, and setting null clears the stamp.
                if (playerState != DEAD_STATE)
                {
                    marked_player_ = value;
                    if (marked_player_ != null)
                        mark_player_start_time_ = Time.time;
                    else
                        mark_player_start_time_ = -1;
                }
            }
        }
        public void SetMark(bool marked)
        {
            // Creates one mark 3 units above the player, parented to it and destroyed after 15 s.
            // Repeated true calls keep the existing mark and its time, and false removes it at
            // once.
            if (marked)
            {
                if (mark_obj_ == null)
                {
                    mark_obj_start_time_ = Time.time;
                    mark_obj_ = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/HunterMark"), GetTransform().position + new Vector3(0, 3, 0), Quaternion.identity) as GameObject;
                    mark_obj_.name = "_SpecialSkillHunterMark_Obj";
                    mark_obj_.transform.parent = PlayerObject.transform;
                    GameObject.Destroy(mark_obj_, 15.0f);
                }
            }
            else
            {
                mark_obj_start_time_ = -1;
                if (mark_obj_ != null)
                {
                    GameObject.Destroy(mark_obj_);
                }
            }
        }
        /// <summary>
        /// Hunter mark state. A start time of -1 means inactive, and DoLogic expires both entries
        /// 15 s after their start time.
        /// </summary>
        private Player marked_player_=null;
        private float mark_player_start_time_=-1;
        private GameObject mark_obj_=null;
        private float mark_obj_start_time_=-1;
    } //class of Player
} //namespace of BrariVex
