/*
 * Drives a player-summoned robot item through a small state machine. Init wires up the owner, the
 * input controller and network transform sync: a sender on the owner's master client, and an
 * interpolating receiver on other clients. Update then steps through Idle, Move, Skill, Grenade
 * and Dead. While controlled, input moves the robot with its CharacterController. The Slot2 item
 * skill plays a one-shot animation, and SkillAnimEnd switches to Grenade mode, where the robot
 * explodes after 30 seconds or when an enemy player comes within DetectRadius. Death paths call
 * OnDead, which destroys the object, usually followed by Explode, and the owning
 * SpecialSkillSpiderRobot skill is notified along the way.
 */
using System.Collections.Generic;
using UnityEngine;
using BrariVex;

public class SpiderRobotScript : ItemScript
{
	/// <summary>
	/// Dead is terminal: OnDead sets it once, and Update's switch does nothing in it, while Skill
	/// and Grenade ignore input entirely.
	/// </summary>
	public enum State
	{
		Idle,
		Move,
		Skill,
		Grenade,
		Dead
	}

	private const string IdleAnim = "Idle";
	private const string MoveAnim = "move_forward";
	private const string SkillAnim = "Skill";

	/// <summary>
	/// Overwritten from config in Init, which then copies it into HP, so both starting values only
	/// matter before Init runs.
	/// </summary>
	private float m_MaxHp = 150.0f;
	private float m_Hp = 500.0f;
	const float MoveSpeed = 8.0f;
	/// <summary>
	/// Measured from mGrenadeStartTime in DoGrenade; after this many seconds in Grenade state the
	/// robot explodes with damage even if no enemy came close.
	/// </summary>
	const float GrenadeStayTime = 30.0f; // stay 30s
	/// <summary>
	/// World-unit distance from the robot to an enemy player's transform below which
	/// DetectCollision detonates.
	/// </summary>
	const float DetectRadius = 0.6f;

	public NetworkTransformSender mTransSender;
	public NetworkTransformReceiver mTransReceiver;
	/// <summary>
	/// True only on non-master clients whose receiver was newly added in Init; it gates
	/// ReceiveTransform and is cleared when an item skill stops syncing.
	/// </summary>
	private bool mbReceiveTrans = false;

    private TAudioController audio_controller_ = null;
	public float MaxHP
	{
		get { return m_MaxHp; }
		set { m_MaxHp = value; }
	}

	public float HP
	{
		get { return m_Hp; }
		set { m_Hp = value; }
	}

	public void SetState(State state)
	{
		currentState = state;
	}
	public void ClearInputController()
	{
		mInputController = null;
	}
	
	public override ItemObjType GetItemType()
	{
		return ItemObjType.SpiderRobot;
	}
	/// <summary>
	/// Set by Init and cleared when the robot starts an item skill or enters Grenade mode; Update
	/// reads movement and checks the owner's state only while it is non-null.
	/// </summary>
	private BrariVex.InputController mInputController = null;
	public GameObject mExplodeParticlePrefab;
	public GameObject mBurrowParticlePrefab;

	private CharacterController mController;

	private bool mbDoingSkill;

	private State currentState;
	/// <summary>
	/// Negative means Grenade mode has not started, so DoGrenade ignores the timer until
	/// SkillAnimEnd stores Time.time.
	/// </summary>
	private float mGrenadeStartTime = -1.0f;

	private List<Player> hitPlayers;
	/// <summary>
	/// Must run before the first Update, which dereferences mController and the owner. Network
	/// components are set up only when absent, so StartSendTransform and SetReceive run just for
	/// newly added ones. The object needs a BoxCollider, since its enabled flag is set without a
	/// null check.
	/// </summary>
	public void Init(BrariVex.Player mPlayer, BrariVex.InputController inputController)
    {
        m_Player = mPlayer;
		mInputController = inputController;
        audio_controller_ = GetComponent<TAudioController>();
        if (audio_controller_ != null)
            audio_controller_.PlayAudio("MechaSmith_Skill_Lv2_1");
		// Max HP comes from the shared config, and HP is reset to it further down.
		m_MaxHp = ConfigManager.Instance().GetDataConfig().mSpiderRobotData.mMaxHP;

		// The master for the owning player drives the position and sends it, while every other
		// client only receives and interpolates.
		if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
		{
			mTransSender = gameObject.GetComponent<NetworkTransformSender>();
			if (mTransSender == null)
			{
				mTransSender = gameObject.AddComponent<NetworkTransformSender>();
				mTransSender.StartSendTransform();
				mTransSender.SetSkillObj();
			}
		}
		else
		{
			mTransReceiver = gameObject.GetComponent<NetworkTransformReceiver>();
			if (mTransReceiver == null)
			{
				gameObject.AddComponent<NetworkTransformInterpolation>();
				// Added together with the interpolation component; mbReceiveTrans then lets
				// ReceiveTransform forward updates to it.
				mTransReceiver = gameObject.AddComponent<NetworkTransformReceiver>();
				mTransReceiver.SetReceive(true);
				mbReceiveTrans = true;
			}
		}

		currentState = State.Idle;
		AnimationUtil.PlayAnimate(this.gameObject, IdleAnim, WrapMode.Loop);
		mbDoingSkill = false;
		mGrenadeStartTime = -1.0f;

		HP = MaxHP;

		this.mController = gameObject.GetComponent<CharacterController>();
		BoxCollider collider = gameObject.GetComponent<BoxCollider>();
		collider.enabled = false;

		hitPlayers = new List<Player>();
		
	}

	/// <summary>
	/// Subtracts the raw damage with no floor. Once HP reaches zero, the owning skill runs its
	/// Slot1 item skill, then the robot dies and explodes with no damage, so only the particle and
	/// sound play. Example: 150 HP hit for 200 leaves -50 and takes this path.
	/// </summary>
	public override void GotHit(ItemOnHitInfo hitInfo)
	{
		float damage = hitInfo.Damage;
		m_Hp -= damage;

		if (m_Hp <= 0)
		{
			Skill skill = m_Player.GetSkill(Skill.enSkillType.MechanicalCraftsman_Skill01);
			if (null != skill)
			{
				SpecialSkillSpiderRobot spiderRobotSkill = skill as SpecialSkillSpiderRobot;
				if (null != spiderRobotSkill)
				{
					spiderRobotSkill.HandleItemSkill(Skill.ItemSkillSlot.Slot1);
				}
			}

			OnDead();
			Explode(false);
		}
	}

	public bool IsDead()
	{
		return currentState == State.Dead;
	}

	/// <summary>
	/// The state change and skill notification happen only on the first call, and the notification
	/// is sent only when the camera is following this robot. Destroy runs on every call; Unity
	/// defers it to the end of the frame, so callers can still run Explode on this object right
	/// afterwards.
	/// </summary>
	public override void OnDead()
	{
		if (currentState != State.Dead)
		{
			currentState = State.Dead;
			if (m_Player != null)
			{
				if (GameApp.GetInstance().GetGameScene().GetCamera().Target == this.transform)
				{
					Skill skill = m_Player.GetSkill(Skill.enSkillType.MechanicalCraftsman_Skill01);
					if (null != skill)
					{
						SpecialSkillSpiderRobot spiderRobotSkill = skill as SpecialSkillSpiderRobot;
						if (null != spiderRobotSkill)
						{
							spiderRobotSkill.OnSpiderRobotDead();
						}
					}
				}
			}
		}
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Only the owner's master client in net play reports the destruction, sending the item type as
	/// a float with -1 as the extra value.
	/// </summary>
	protected override void SendItemDestroy()
	{
		if (GameApp.GetInstance().GetGameData().IsNetPlayMode)
		{
			if(GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
			{
				GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_ItemDestroy,
				                                     (float)GetItemType(),
				                                     -1);
			}
		}
	}

	/// <summary>
	/// Slot1 detonates with damage and Slot2 starts the burrow skill. Both drop input control and
	/// stop network sync, through the receiver on non-master clients and the sender on the master,
	/// so Init must have set those fields.
	/// </summary>
	public void StartItemSkill(Skill.ItemSkillSlot slot)
	{
		switch (slot)
		{
		case Skill.ItemSkillSlot.Slot1:
			{
				OnDead();
				Explode(true);
				mInputController = null;

				if (!GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
				{
					mTransReceiver.SetReceive(false);
					mbReceiveTrans = false;
				}
				else
				{
					mTransSender.StopSendTransform();
				}
			}
			break;
		case Skill.ItemSkillSlot.Slot2:
			{
				// Update keeps calling DoSkill in Skill state, but mbDoingSkill makes the
				// animation and sound start only once.
				currentState = State.Skill;
				DoSkill();

				mInputController = null;

				if (!GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
				{
					mTransReceiver.SetReceive(false);
					mbReceiveTrans = false;
				}
				else
				{
					mTransSender.StopSendTransform();
				}
				
				// The burrow effect is spawned at the robot's pose and removed after one second by
				// TimerDestroyScript.
				GameObject Instance = (GameObject)Instantiate(mBurrowParticlePrefab, transform.position, transform.rotation);
				TimerDestroyScript timerDestroy = Instance.AddComponent<TimerDestroyScript>();
				timerDestroy.m_Life = 1.0f;
			}
			break;
		}
	}

	//---------------------------------
	//Update Every Frame

	void Update()
	{
		// If the owner or its transform is gone, the robot removes itself locally without sending
		// an item-destroy message.
		if (m_Player == null || (m_Player != null && m_Player.GetTransform() == null))
		{
			OnDead();
			return;
		}

		if (mInputController != null)
		{
			mInputController.Update(Time.deltaTime);
		}

		//当从高出掉落下来时直接drop掉.
		if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
		{
			// On the master, a position below this fixed height counts as fallen out: the robot
			// dies and the destruction is sent to other clients.
			if (transform.position.y < -9990.1f)
			{
				OnDead();
				SendItemDestroy();
				return;
			}
		}

		switch (currentState)
		{
		case State.Idle:
			{
				SyncRotation();

				DoIdle();

				if (!mController.isGrounded)
				{
					// Applies half of gravity times dt squared as a single fall step with no
					// stored velocity. With gravity (0,-9.81,0) and dt 0.02 that is about 0.002
					// units down per frame.
					mController.Move(Physics.gravity * Time.deltaTime * Time.deltaTime * 0.5f);
				}

				// Only while controlled: the robot is destroyed once the owner dies or the owner's
				// own InputController is non-null again, and any non-zero move direction switches
				// to Move on the next frame.
				if (null != mInputController)
				{
					//character has been killed.
					if (m_Player.GetState() == m_Player.DEAD_STATE)
					{
						OnDead();
						SendItemDestroy();
						return;
					}
					else if (null != m_Player.InputController)
					{
						OnDead();
						SendItemDestroy();
						return;
					}
					
					if (Vector3.zero != mInputController.MoveDirection)
					{
						currentState = State.Move;
					}
				}
			}
			break;
		case State.Move:
			{
				SyncRotation();

				DoMove(Time.deltaTime);

                if (audio_controller_ != null)
                {
                    // Both move clips are requested on every frame spent in Move state.
                    audio_controller_.PlayAudio("MechaSmith_move_1");
                    audio_controller_.PlayAudio("MechaSmith_move_2");
                }


				if (null != mInputController)
				{
					//character has been killed.
					if (m_Player.GetState() == m_Player.DEAD_STATE)
					{
						OnDead();
						SendItemDestroy();
						return;
					}
					else if (null != m_Player.InputController)
					{
						OnDead();
						SendItemDestroy();
						return;
					}
					
					if (Vector3.zero == mInputController.MoveDirection)
					{
						currentState = State.Idle;
					}
					else
					{
						// The step is the direction plus gravity times dt, scaled by dt times
						// MoveSpeed times 0.5. Example: direction (0,0,1), dt 0.02 and gravity
						// (0,-9.81,0) give (0,-0.196,1) times 0.08, about (0,-0.016,0.08).
						Vector3 curMoveVec = mInputController.MoveDirection;
						Vector3 totalMoveVec = curMoveVec + Physics.gravity * Time.deltaTime;
						mController.Move(totalMoveVec * Time.deltaTime * MoveSpeed * 0.5f);
					}
				}
			}
			break;
		case State.Skill:
			{
				DoSkill();
			}
			break;
		case State.Grenade:
			{
				DoGrenade();

				// detection per 2 frame.
				if (Time.frameCount % 2 == 0)
				{
					DetectCollision();
				}
			}
			break;
		default:
			break;
		}
	}

	private void DoIdle()
	{
		AnimationUtil.CrossAnimate(this.gameObject, IdleAnim, WrapMode.Loop);
	}
	private void DoMove(float deltaTime)
	{
		AnimationUtil.CrossAnimate(this.gameObject, MoveAnim, WrapMode.Loop);
	}
	private void DoSkill()
	{
		if (!mbDoingSkill)
		{
			AnimationUtil.CrossAnimate(this.gameObject, SkillAnim, WrapMode.Once);
			mbDoingSkill = true;
            if (audio_controller_ != null)
                audio_controller_.PlayAudio("MechaSmith_Skill_Lv2_2");
		}
	}

	private void DoGrenade()
	{
		// Does nothing until SkillAnimEnd sets a positive start time. Example: started at
		// Time.time 12, it explodes with damage on the first frame at or after 42.
		if (mGrenadeStartTime > 0.0f)
		{
			if (Time.time - mGrenadeStartTime >= GrenadeStayTime)
			{
				OnDead();
				Explode(true);
			}
		}
	}
	
	public void SyncRotation()
	{
		if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
		{
			// Follows the camera's virtual player rotation, turned a further 5 degrees in negative
			// yaw; only the owner's master client rotates the robot here.
			transform.rotation = GameApp.GetInstance().GetGameScene().GetCamera().GetVirtualPlayer().rotation * Quaternion.Euler(0.0f, -5.0f, 0.0f);
		}
	}

	/// <summary>
	/// Ends input control, enters Grenade state with its timer started, and tells the owning skill
	/// that the skill phase is over.
	/// </summary>
	private void SkillAnimEnd()
	{
		mInputController = null;
		currentState = State.Grenade;
		mGrenadeStartTime = Time.time;

		Skill skill = m_Player.GetSkill(Skill.enSkillType.MechanicalCraftsman_Skill01);
		if (null != skill)
		{
			SpecialSkillSpiderRobot spiderRobotSkill = skill as SpecialSkillSpiderRobot;
			if (null != spiderRobotSkill)
			{
				spiderRobotSkill.OnSpiderRobotSkillEnd();
			}
		}
	}

	private void Explode(bool bWithDamage)
	{
		#region Explosion attack the enemy characters and items.
		// Damage is dealt only when requested, outside PVE, in one of the five listed team modes,
		// and on the owner's master client; the effect and sound below play in every case.
		if (bWithDamage)
		{
			if (BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode != GamePlayMode.PVE) //Not PVE Mode
			{
				if (BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team
					|| BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_ShaLu
					|| BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_DouNiu
					|| BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_KOH
					|| BrariVex.GameApp.GetInstance().GetGameData().CurPlayMode == GamePlayMode.DeathMatch_Team_BOMB
					)
				{
					if (m_Player != null)
					{
						if (BrariVex.GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
						{
							int enemyLayerMask = PhysicsLayer.LayerMasks_BulletHit;
							DataConfig.ExplosionConfigData explosionCfg = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(DataConfig.ExplosionConfigData.enExplisionType.SpiderRobot);
							// Collects colliders on the bullet-hit layers within range. CalcDamage
							// then scales damage by each target's pivot distance, so a collider
							// that reaches into the sphere while its pivot lies outside gets 0 and
							// is skipped.
							Collider[] colliders = Physics.OverlapSphere(transform.position, explosionCfg.m_MaxAttackRange, enemyLayerMask);
							for (int i = 0; i < colliders.Length; ++i)
							{
								//hit character.
								if (PhysicsLayer.CollisionWithPlayer(colliders[i].gameObject))
								{
									GameObject hitCharaObj = colliders[i].transform.gameObject;
									// The owner's own character is skipped; inside this block the
									// master check always holds, so the owner is never damaged.
									if (hitCharaObj == m_Player.PlayerObject)
									{
										//exclude self.
										if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
										{
											continue;
										}
									}
									
									if (GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
									{
										float damage = CalcDamage(hitCharaObj.transform.position);
										if (damage > 0)
										{
											int skillLevel = 0;
											Skill skill = m_Player.GetSkill(Skill.enSkillType.MechanicalCraftsman_Skill01);
											if (skill != null)
											{
												skillLevel = skill.SkillLevel;
											}
											
											
											WeaponHitInfo hitInfo = new WeaponHitInfo();
											hitInfo.skillType = Skill.enSkillType.MechanicalCraftsman_Skill01;
											hitInfo.skillLevel = skillLevel;
											hitInfo.damage = (float)damage;
											hitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
											// The knockback direction is horizontal, pointing from
											// the explosion centre toward the target.
											hitInfo.hitDir = new Vector3(hitCharaObj.transform.position.x - transform.position.x, 0, hitCharaObj.transform.position.z - transform.position.z);
											
											Player recipient = PlayerManager.Instance.GetRecipientByObj(hitCharaObj);
											// Hits land only on objects that map to a recipient in
											// a different group from the owner.
											if(recipient != null && recipient.m_iNGroupID != m_Player.m_iNGroupID)
												recipient.NPlayerOnHitted(hitInfo);
										}
									}
									//hit item
								}
								else if (PhysicsLayer.CollisionWithItems(colliders[i].gameObject))
								{
									// Items are damaged without any team check, with the owner
									// passed as the source.
									GameObject hitItem = colliders[i].transform.gameObject;
									
									float damage = CalcDamage(hitItem.transform.position);
									if (damage > 0)
									{
										int skillLevel = 0;
										Skill skill = m_Player.GetSkill(Skill.enSkillType.MechanicalCraftsman_Skill01);
										if (skill != null)
										{
											skillLevel = skill.SkillLevel;
										}
										
										WeaponHitInfo hitInfo = new WeaponHitInfo();
										hitInfo.skillType = Skill.enSkillType.MechanicalCraftsman_Skill01;
										hitInfo.skillLevel = skillLevel;
										hitInfo.damage = damage;
										hitInfo.hitBackType = WeaponHitInfo.enHitBackType.HitBack_Explode;
										hitInfo.hitDir = new Vector3(hitItem.transform.position.x - transform.position.x, 0, hitItem.transform.position.z - transform.position.z);
										
										ItemScript itemScript = colliders[i].transform.gameObject.GetComponent<ItemScript>();
										if (null != itemScript)
										{
											itemScript.OnHit(hitInfo, m_Player);//Propel out.
										}
									}
								}
							}
						}
					}
					
				}
			}
		}
		#endregion
		
		//Particle effect.
		GameObject Instance = (GameObject)Instantiate(mExplodeParticlePrefab, transform.position, transform.rotation);
		
		// The explosion effect is removed after 3 seconds and the temporary audio object after 1
		// second.
		Destroy(Instance, 3.0f);

		if (Utils.SoundOn)
		{
			//Play audio.
			GameObject newAudioObj = new GameObject("_GrenadeExplodeAudio");
			newAudioObj.transform.position = this.transform.position;
			TAudioController audioController = newAudioObj.AddComponent<TAudioController>();
			audioController.useAuidoEvent = true;
			audioController.PlayAudio("Weap_explo");
			Destroy(newAudioObj, 1.0f);
		}
	}

	/// <summary>
	/// Falls off linearly from full damage at the centre toward m_MaxRangeDamageMinPercent at the
	/// edge, and returns 0 at or beyond the range. Example: range 10, min percent 0.2 and distance
	/// 5 give 1 - 0.5 × 0.8 = 0.6 of m_Damage.
	/// </summary>
	float CalcDamage(Vector3 pos)
	{
		float damage = 0.0f;

		DataConfig.ExplosionConfigData explosionCfg = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(DataConfig.ExplosionConfigData.enExplisionType.SpiderRobot);
		float distBtwCharaAndExplosion = Vector3.Distance(transform.position, pos);
		if (distBtwCharaAndExplosion < explosionCfg.m_MaxAttackRange)
		{
			float percentage = 1.0f - distBtwCharaAndExplosion / explosionCfg.m_MaxAttackRange * (1.0f - explosionCfg.m_MaxRangeDamageMinPercent);
			damage = explosionCfg.m_Damage * percentage;
		}

		return damage;
	}

	/// <summary>
	/// Master-only scan of living enemy-team players. The first one within DetectRadius makes the
	/// skill run its Slot1 item skill, then the robot dies and explodes with damage, and the scan
	/// stops.
	/// </summary>
	public void DetectCollision()
	{
		if (m_Player == null)
			return;

		if (!GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
			return;

		List<Player> hittableList = PlayerManager.Instance.GetRecipientPlayerList_DifferentTeam();
		foreach (Player hittablePlayer in hittableList)
		{
			if (hittablePlayer.GetState() != hittablePlayer.DEAD_STATE && hittablePlayer.GetTransform() != null)
			{
				float dist = Vector3.Distance(transform.position, hittablePlayer.GetTransform().position);
				if (dist < DetectRadius)
				{
					Skill skill = m_Player.GetSkill(Skill.enSkillType.MechanicalCraftsman_Skill01);
					if (null != skill)
					{
						SpecialSkillSpiderRobot spiderRobotSkill = skill as SpecialSkillSpiderRobot;
						if (null != spiderRobotSkill)
						{
							spiderRobotSkill.HandleItemSkill(Skill.ItemSkillSlot.Slot1);
						}
					}

					OnDead();
					Explode(true);

					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Deals one fixed hit of the configured explosion damage, doubled when the owner's avatar
	/// passes the special-property check, to each present player in hitPlayers that has a recipient
	/// id. Each hit is both sent and applied locally, and the local result goes to the scene's hit
	/// handling 2.1 units above the player.
	/// </summary>
	private void CalculateDamage()
	{
		if (m_Player == null)
			return;
		if (!GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
			return;

		if (hitPlayers.Count > 0)
		{
			WeaponHitInfo hitInfo = new WeaponHitInfo();
			hitInfo.skillType = Skill.enSkillType.Skill_FenShen;
			DataConfig.ExplosionConfigData explosionCfg = ConfigManager.Instance().GetDataConfig().GetExplisionConfigData(DataConfig.ExplosionConfigData.enExplisionType.SpiderRobot);
			hitInfo.damage = Avatar.CheckAvatarSpecialProperty(Avatar.AvatarType.Avatar_015, 6, m_Player.GetAvatar().AvtType, m_Player.GetAvatar().AvtLevel) ? explosionCfg.m_Damage * 2.0f : explosionCfg.m_Damage; 
			hitInfo.headShot = false;
			hitInfo.hitPoint = Vector3.zero;
			
			foreach (Player player in hitPlayers)
			{
				if (player != null && player.GetTransform() != null)
				{
					int playerId = PlayerManager.Instance.GetRecipientId(player);
					if (playerId != -1)
					{
						player.NPlayerOnHitted(hitInfo);
						PlayerHitProperty playerHitProperty = player.OnHit(hitInfo);

						if (null != playerHitProperty)
						{
							GameApp.GetInstance().GetGameScene().HandleHitResult(playerHitProperty, player.GetTransform().position + new Vector3(0.0f, 2.1f, 0.0f));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Non-master path: sets Move or Idle depending on whether the incoming position differs from
	/// the current one, then forwards the transform to the receiver.
	/// </summary>
	public void ReceiveTransform(NetworkTransform trans)
	{
		if (mbReceiveTrans)
		{
			if (transform.position != trans.Position)
			{
				currentState = State.Move;
			}
			else
			{
				currentState = State.Idle;
			}

			mTransReceiver.ReceiveTransform(trans);
		}
	}
}
