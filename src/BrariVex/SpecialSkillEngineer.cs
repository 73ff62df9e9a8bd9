/*
 * Runs a drone-release skill. On start it destroys any earlier drones and spawns four around the
 * caster, and while the skill is active Update keeps them pinned to fixed offsets on the caster's
 * body. Once more than m_fTime1 seconds have passed since spawning, Update calls Stop, picks a
 * target with FindTarget and fires every drone at it, or at the weapon's aim point when no target
 * is found. It also gives each drone a one-second timed destroy. Damage is applied only on the
 * master for the caster, and FindTarget relies on CheckTarget for its line-of-sight raycast.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrariVex
{
    public class SpecialSkillEngineer : Skill
    {
        /// <summary>
        /// Time.time at the last Start; Update compares the elapsed time against m_fTime1.
        /// </summary>
        private float m_fGenTime = -1f;
        /// <summary>
        /// Seconds the drones hover beside the caster before they fire.
        /// </summary>
        private float m_fTime1 = 1.0f;

        /// <summary>
        /// Drones from the most recent Start, in spawn order: indices 0 and 1 are the upper pair
        /// and 2 and 3 the lower pair, which Update relies on when repositioning them.
        /// </summary>
        private List<SkillFeiXingQiScript> m_lsFeiXingQiList = new List<SkillFeiXingQiScript>();

        public SpecialSkillEngineer(SkillInfo skill_info) : base(skill_info)
        {
        }

        public override void HandleSkillInput(bool isStart)
        {
            if (isStart)
            {
                Start();
            }
            else
            {
                Stop();
            }
        }

        protected override void Start()
        {
			base.Start();

            // Drones from a previous activation are destroyed and the list cleared before new ones
            // are made, so it never holds more than four.
            for (int i = 0; i < m_lsFeiXingQiList.Count; ++i)
            {
                var fly = m_lsFeiXingQiList[i];
                if (null != fly)
                {
                    GameObject.Destroy(fly.gameObject);
                }
            }
            m_lsFeiXingQiList.Clear();

            // Local offsets, worked through: i=0 gives x = -0.6 - 0 - 0.27 = -0.87 and i=1 gives x
            // = -0.6 + 1.2 - 0.27 = 0.33, both at y 2.85, z -1.25. i=2 gives x = -1.19 and i=3
            // gives x = 0.81, both at y 0.77, z -0.76. Update uses the same formulas, so the
            // drones do not jump when following begins.
            for (int i = 0; i < 4; ++i)
            {
                Vector3 v3 = Vector3.one;
                
                if (i < 2)
                {
                    v3 = m_Player.GetTransform().TransformPoint(new Vector3(-0.6f - (i%2)*-1.2f -0.27f, 2.85f, -1.25f));
                }
                else
                {
                    v3 = m_Player.GetTransform().TransformPoint(new Vector3(-1.0f + (i%2)*2.0f -0.19f, 0.77f, -0.76f));
                }

                GameObject go = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/FeiXingQi"),
                                                        v3,
                                                        m_Player.GetTransform().rotation) as GameObject;

                SkillFeiXingQiScript fly = go.GetComponent<SkillFeiXingQiScript>();
                fly.Init(m_Player);
                m_lsFeiXingQiList.Add(fly);
            }

            // Starts the hover timer that Update reads.
            m_fGenTime = Time.time;

			if (Utils.SoundOn && m_Player != null) 
			{
				m_Player.PlayAudio ("sfx_UAV_release");
			}
        }

        protected override void Stop()
        {
			base.Stop();

            for (int i = 0; i < m_lsFeiXingQiList.Count; ++i)
            {
                SkillFeiXingQiScript fly = m_lsFeiXingQiList[i];
                // A drone gets a one-second TimerDestroyScript only if it has none, so calling
                // Stop again does not stack these components.
                if (fly != null && fly.gameObject != null)
                {
                    var td = fly.gameObject.GetComponent<TimerDestroyScript>();
                    if (null == td)
                    {
                        td = fly.gameObject.AddComponent<TimerDestroyScript>();
                        td.m_Life = 1.0f;
                    }
                }
            }
        }

        public override void Update(float delta_time)
        {
            if (Started)
            {
                // The firing branch runs once the hover time is exceeded: a drone spawned at 10.0
                // s with m_fTime1 of 1.0 fires on the first frame after 11.0 s.
                if (Time.time - m_fGenTime > m_fTime1)
                {
                    Stop();

                    Vector3 noPlayerPos = Vector3.zero;
                    Player targetPlayer = FindTarget(out noPlayerPos);

                    for (int i = 0; i < m_lsFeiXingQiList.Count; ++i)
                    {
                        SkillFeiXingQiScript fly = m_lsFeiXingQiList[i];
                        if (fly != null && fly.gameObject != null)
                        {
                            if (targetPlayer != null && targetPlayer.GetTransform() != null)
                            {
                                // Aims one unit above the target's pivot rather than at its feet.
                                fly.Fire(targetPlayer.GetTransform().position+new Vector3(0, 1.0f, 0));
                            }
                            else
                            {
                                fly.Fire(m_Player.GetWeapon().AimTargetPos);
                            }
                            var td = fly.gameObject.AddComponent<TimerDestroyScript>();
                            td.m_Life = 1.0f;
                        }
                    }

                    // Damage is dealt only on the master for this caster and only when a target
                    // was found, so shots at the aim point deal nothing. A non-null OnHit result
                    // is passed to the scene at a point 2.1 units above the target.
                    if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player) && targetPlayer != null && targetPlayer.GetTransform() != null)
                    {
                        WeaponHitInfo skillInfo = new WeaponHitInfo();
                        skillInfo.skillType= enSkillType.Skill_Engineer;
                        skillInfo.skillLevel = 0;
                        skillInfo.damage = 800;
                        skillInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Normal;
                        skillInfo.hitDir = Vector3.zero;
                        targetPlayer.NPlayerOnHitted(skillInfo);
                        var ret = targetPlayer.OnHit(skillInfo, -1);
                        if (ret != null)
                        {
                            GameApp.GetInstance().GetGameScene().HandleHitResult(ret, targetPlayer.GetTransform().position + new Vector3(0, 2.1f, 0));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < m_lsFeiXingQiList.Count; ++i)
                    {
                        SkillFeiXingQiScript fly = m_lsFeiXingQiList[i];
                        if (fly != null)
                        {
                            // Hover branch: each frame every drone is snapped to the caster's
                            // current transform and yawed 15 degrees, except drone 3, which is
                            // yawed 5 degrees.
                            fly.transform.rotation = m_Player.GetTransform().rotation * Quaternion.Euler(0, 15, 0);
                            Vector3 v3 = Vector3.one;
                            if (i < 2)
                            {
                                v3 = m_Player.GetTransform().TransformPoint(new Vector3(-0.6f - (i % 2) * -1.2f - 0.27f, 2.85f, -1.25f));
                            }
                            else
                            {
                                v3 = m_Player.GetTransform().TransformPoint(new Vector3(-1.0f + (i % 2) * 2.0f - 0.19f, 0.77f, -0.76f));
                                if (i == 3)
                                {
                                    fly.transform.rotation = m_Player.GetTransform().rotation * Quaternion.Euler(0, 5, 0);
                                }
                            }
                            fly.transform.position = v3;
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Returns the first candidate in list order, not the nearest, that is in front, inside the
		/// angle window and whose raycast hits an object on layer 11, 18 or 19. Returns null in
		/// Local mode and in any mode other than the listed team deathmatch ones. v3NoPlayerPos
		/// ends up holding the last raycast result, or zero.
		/// </summary>
		private Player FindTarget(out  Vector3 v3NoPlayerPos)
		{
			v3NoPlayerPos = Vector3.zero;
			if (GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.Local)
			{
				if (GameApp.GetInstance().GetGameData().CurPlayMode ==  GamePlayMode.DeathMatch_Team
					|| GameApp.GetInstance().GetGameData().CurPlayMode ==  GamePlayMode.DeathMatch_Team_ShaLu
					|| GameApp.GetInstance().GetGameData().CurPlayMode ==  GamePlayMode.DeathMatch_Team_DouNiu
					|| GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_KOH
					|| GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_BOMB
					)
				{
					List<Player> lsPlayers = new List<Player>();
					foreach (Player player in PlayerManager.Instance.GetRecipientPlayerList(false))
					{
						if (player != null && m_Player != null && player.GetTransform() != null && m_Player.GetTransform() != null)
						{
							// 队伍不同
							if (player.m_iNGroupID != m_Player.m_iNGroupID && player.HP > 0 && player.IsShownInCamera())
							{
								lsPlayers.Add(player);
							}
						}
					}
					// The scene's own player is checked separately under the same team, HP and
					// camera rules, unless it is the caster.
					Player masterPlayer = GameApp.GetInstance().GetGameScene().GetPlayer();
					if (m_Player != null && masterPlayer.GetTransform() != null && m_Player.GetTransform() != null && m_Player!=masterPlayer &&
						m_Player.m_iNGroupID != masterPlayer.m_iNGroupID && masterPlayer.HP > 0 && masterPlayer.IsShownInCamera())
					{
						lsPlayers.Add(masterPlayer);
					}
					// 筛掉不再视野当中的
					
					foreach (Player player in lsPlayers)
					{
						if (player != null && player.GetTransform() != null)
						{
							// Target position in the caster's local space, where z points forward
							// and x points right.
							Vector3 v3 = m_Player.GetTransform().InverseTransformPoint(player.GetTransform().position);
							// 在前方
							if (v3.z > 0.0f)
							{
								// Horizontal angle from forward, with an asymmetric window: local
								// (1,0,2) gives atan(0.5) = 26.6 degrees and passes, while
								// (-2,0,1) gives -63.4 degrees and fails.
								float fAngle = Mathf.Atan(v3.x / v3.z) * Mathf.Rad2Deg;
								if (fAngle > -60.0f && fAngle < 45.0f)
								{									
									GameObject hitObj = null;
									// The ray starts 1.5 units above the caster, but its direction
									// runs from the caster's pivot to the target's pivot. Range is
									// 300.
									v3NoPlayerPos = CheckTarget(new Ray(m_Player.GetTransform().position + new Vector3(0, 1.5f, 0), player.GetTransform().position - m_Player.GetTransform().position), out hitObj, 1536 + 4096 + 65536 + 131072 + 262144 + 524288, 300.0f);
									
									if (hitObj != null)
									{
										if (hitObj.layer == 11 || hitObj.layer == 18 ||  hitObj.layer == 19)
										{
											return player;
										}
									}
								}
							}
						}
					}
				}
			}
			return null;
		}

        /// <summary>
        /// Sets hitObj and returns the hit object's transform position, not the surface hit point.
        /// With no hit it returns the zero vector and leaves hitObj null.
        /// </summary>
        public Vector3 CheckTarget(Ray ray, out GameObject hitObj, int layerMask = 1536, float max_range = 300.0f)
        {
            hitObj = null;
            Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, max_range, layerMask))
            {
                pos = hit.transform.position;
                hitObj = hit.transform.gameObject;
            }
            return pos;
        }

    }
}
