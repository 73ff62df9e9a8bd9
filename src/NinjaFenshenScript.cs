/*
 * Drives one ninja clone through a timed state machine. It idles for IdleTime, then either chases
 * the player whose ID is in TargetPlayerID or goes straight to its kill animation, and it removes
 * itself once that animation has played. Init resets TargetPlayerID to -1 and IdleTime to 2
 * seconds, so callers set them after Init to change the behavior. While in the kill state, the
 * blade trigger collects enemy players through OnDetectCollision on the owner's master side, and
 * CalculateDamage hits each of them once when the clone dies. Two clones link through Partner so
 * that only the last one to die sends the network destroy message.
 */
using UnityEngine;
using System.Collections.Generic;

public class NinjaFenshenScript : ItemScript
{
    public enum FenshenID
    {
        First  = 0,
        Second = 1,
    }

    enum FenshenState
    {
        Idle,
        Move,
        Kill,
        Dead
    }

    private const string IdleAnim = "Skill01_Idle_Knife2";
    private const string MoveAnim = "Assassinate_Knife2";
    private const string KillAnim = "Skill02_Knife2";
        
    public const float DetectRadius = 20f;
    public const float IdleTimeBase = 1f;
    public const float IdleTimeDelay = 1.5f;

    private const float MoveSpeed = 50f;

    private const float Damage = 400f;

    public GameObject killEffect;
    public int TargetPlayerID { get; set; }
    public float IdleTime { get; set; }

    public NinjaFenshenScript Partner;

    FenshenID       id;
    FenshenState    currentState;

    Transform fenshenTransform;

    // idle state
    float startTime;

    //move state
    float startMoveTime;

    // kill state
    float startKillTime;
    bool isDoingKill;

    /// <summary>
    /// Enemy players touched by the blade during the kill state, without duplicates;
    /// CalculateDamage consumes this list.
    /// </summary>
    List<BrariVex.Player> hitPlayers;

    public override ItemObjType GetItemType()
    {
        return ItemObjType.Fenshen;
    }

    public void Init(BrariVex.Player mPlayer, FenshenID fenshenID)
    {
        m_Player = mPlayer;
        id = fenshenID;


        fenshenTransform = transform;
        // -1 means no target, which makes DoIdle skip the chase and go straight to Kill.
        TargetPlayerID = -1;
        IdleTime = 2f;

        currentState = FenshenState.Idle;
        AnimationUtil.PlayAnimate(this.gameObject, IdleAnim, WrapMode.Loop);

        GameObject vGo = GameObject.Instantiate(PrefabCache.Load<GameObject>("SkillEffect/Ninja_Smoke")) as GameObject;
        vGo.transform.position = fenshenTransform.position;
        vGo.transform.rotation = Quaternion.identity;
        GameObject.Destroy(vGo, 2.0f);

        startTime = Time.time;
        isDoingKill = false;
        
        hitPlayers = new List<BrariVex.Player>();
    }

    public bool IsDead()
    {
        return currentState == FenshenState.Dead;
    }

    public override void OnDead()
    {

        if (currentState != FenshenState.Dead)
        {

            // Set before anything else so that later calls from Update or DoKill fall through the
            // guard.
            currentState = FenshenState.Dead;

            // Destroy is deferred to the end of the frame, so DoKill can still run CalculateDamage
            // after this call.
            Destroy(this.gameObject);

            if (m_Player != null)
            {
                BrariVex.Skill skill = m_Player.GetSkill(BrariVex.Skill.enSkillType.Skill_FenShen);
                if (skill != null)
                {
                    (skill as BrariVex.SpecialSkillFenshen).OnFenshenDead(id);
                }
            }

            SendItemDestroy();
        }
    }

    protected override void SendItemDestroy()
    {
        // Only the owner's master in net play sends anything. Example: if the first clone dies
        // while its partner lives, nothing is sent; when the partner dies later, the first reads
        // as null or dead and the message goes out.
        if (!BrariVex.GameApp.GetInstance().GetGameData().IsNetPlayMode || !BrariVex.GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
        {
            return;
        }

        if (Partner == null || (Partner != null && Partner.IsDead()))
        {
            GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_ItemDestroy, (float)this.GetItemType(), -1);
        }
    }

    void Update()
    {
		// A missing owner, or an owner without a transform, ends the clone at once.
		if (m_Player == null || m_Player != null && m_Player.GetTransform() == null)
		{
			OnDead();
			return;
		}

        if (currentState == FenshenState.Idle)
        {
            DoIdle();
        }
        else if (currentState == FenshenState.Move)
        {
            DoMove(Time.deltaTime);
        }
        else if (currentState == FenshenState.Kill)
        {
            DoKill();
        }
    }

    private void DoIdle()
    {
        // Measured from startTime, which Init sets; with the default IdleTime the clone waits 2
        // seconds.
        if ((Time.time - startTime) >= IdleTime)
        {
            if (TargetPlayerID != -1)
            {
                currentState = FenshenState.Move;
                AnimationUtil.CrossAnimate(this.gameObject, MoveAnim, WrapMode.Loop);
                startMoveTime = Time.time;
            }
            else
            {
                currentState = FenshenState.Kill;
            }
        }
    }

    private void DoMove(float deltaTime)
    {
        // The chase is capped at 3 seconds; after that the clone attacks wherever it stands.
        if ((Time.time - startMoveTime) > 3f)
        {
            currentState = FenshenState.Kill;
            return;
        }

        BrariVex.Player targetPlayer  = PlayerManager.Instance.GetRecipient(TargetPlayerID, true);

        if (targetPlayer != null && targetPlayer.GetTransform() != null)
        {
            // The direction is normalized, so each step is MoveSpeed times deltaTime; at 60 frames
            // per second that is about 0.83 units per frame.
            Vector3 direct = Vector3.Normalize(targetPlayer.GetTransform().position - fenshenTransform.position);

            fenshenTransform.LookAt(targetPlayer.GetTransform());

            fenshenTransform.Translate(direct * MoveSpeed * deltaTime, Space.World);
            // Within 2 units the clone stops chasing and starts the kill. A target that vanishes
            // or loses its transform also sends it to Kill.
            if (Vector3.Distance(fenshenTransform.position, targetPlayer.GetTransform().position) < 2f)
            {
                currentState = FenshenState.Kill;
            }
        }
        else
        {
            currentState = FenshenState.Kill;
        }

    }

    private void DoKill()
    {
        // The first Kill frame starts the animation and the effect, records the time and returns;
        // later frames only wait for the clip length to pass.
        if (!isDoingKill) {
            AnimationUtil.CrossAnimate(this.gameObject, KillAnim, WrapMode.Once);
            killEffect.SetActive(true);

            AnimationUtil.PlayAnimate(killEffect, "shield_scense_a", WrapMode.Once);

            // The particle system on the effect's first child is cleared before it plays again, so
            // leftover particles are not shown.
            ParticleSystem ps = killEffect.transform.GetChild(0).GetComponent<ParticleSystem>();
            if (ps != null)
            {
                ps.Clear(true);
                ps.enableEmission = true;
                ps.Play(true);
            }

            isDoingKill = true;
            startKillTime = Time.time;
            return;
        }

        // The clone dies once the kill clip on its own Animation has run for its full length.
        if ((Time.time - startKillTime) >= this.gameObject.GetComponent<Animation>()[KillAnim].length)
        {
            // OnDead comes first; damage is still applied in this frame because Destroy is
            // deferred.
            OnDead();

            CalculateDamage();
        }
    }

    public override void OnHit(WeaponHitInfo hitInfo, BrariVex.Player playerCauseHit)
    {
    }

    public void OnDetectCollision(GameObject go)
    {
        if (m_Player == null)
            return;

        // Hits are recorded only under the same master check that CalculateDamage uses.
        if (!BrariVex.GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
            return;

        if (currentState != FenshenState.Kill)
            return;

        if (BrariVex.PhysicsLayer.CollisionWithPlayer(go))
        {
            BrariVex.Player hitPlayer = PlayerManager.Instance.GetRecipientByObj(go);

            // Skips players on the owner's team and any player already recorded, so each enemy is
            // hit at most once per kill.
            if (hitPlayer != null && hitPlayer.m_iNGroupID != m_Player.m_iNGroupID && !hitPlayers.Contains(hitPlayer))
            {
                hitPlayers.Add(hitPlayer);
            }
        }


    }

    void CalculateDamage()
    {
        if (m_Player == null)
            return;

        if (!BrariVex.GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
            return;

        if (hitPlayers.Count <= 0)
            return;

        WeaponHitInfo hitInfo = new WeaponHitInfo();

        hitInfo.skillType = BrariVex.Skill.enSkillType.Skill_FenShen;
        // Damage is 800 instead of the base 400 when the owner's avatar passes
        // CheckAvatarSpecialProperty with these arguments.
        hitInfo.damage = BrariVex.Avatar.CheckAvatarSpecialProperty(BrariVex.Avatar.AvatarType.Avatar_015, 6, m_Player.GetAvatar().AvtType, m_Player.GetAvatar().AvtLevel) ? 800 : Damage;
        hitInfo.headShot = false;
        hitInfo.hitPoint = Vector3.zero;

        foreach (BrariVex.Player hitPlayer in hitPlayers)
        {
            if (hitPlayer != null && hitPlayer.GetTransform() != null)
            {
                int hitID = PlayerManager.Instance.GetRecipientId(hitPlayer);
                if (hitID != -1)
                {
                    hitPlayer.NPlayerOnHitted(hitInfo);

                    BrariVex.PlayerHitProperty hitProperty = hitPlayer.OnHit(hitInfo);

                    if (hitProperty != null)
                    {
                        // The hit result is shown 2.1 units above the hit player's position.
                        BrariVex.GameApp.GetInstance().GetGameScene().HandleHitResult(hitProperty, hitPlayer.GetTransform().position + new Vector3(0f, 2.1f, 0f));
                    }
                }
            }
        }
    }

}
