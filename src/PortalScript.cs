/*
 * Runs one end of a team-owned portal pair whose hit points and life come from the owner's portal
 * skill. Update keeps the portal alive only while its owner exists, has a NetID and is within
 * life. For a portal with a partner, it then starts the local player's OnPortal coroutine when
 * that player, on the same team, steps close. The two player lists act as the entry guard: a
 * player in either list is not sent again, and arrivals leave the end list once they walk away.
 * OnDead acts once, kills the partner too, and removes the object when the end animation's event
 * fires.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PortalScript : ItemScript
{
    public enum PortalIndex
    {
        First  = 0,
        Second = 1,
    }

    private const string StartAnim = "machine_013_a_star";
    private const string EndAnim = "machine_013_a_end";
    private const string StayAnim = "machine_013_a";

    /// <summary>
    /// Entering needs a distance under 0.75 units, but a player in the end list is cleared only
    /// beyond 2 units, so arriving at a portal does not trigger it again.
    /// </summary>
    private const float EnterRadius = 0.75f;
    private const float ExitRadius = 2f;

    public PortalScript Partner;
    protected PortalIndex pairIndex;

    private float hp;
    private float maxHp;

    private float life;

    private bool isDead;

    protected List<BrariVex.Player> players_startPortal;
    protected List<BrariVex.Player> players_EndPortal;

    private GameObject animObj;

    private float createdTime;

    private int groupID = -1;

    public override ItemObjType GetItemType()
    {
        return ItemObjType.Portal;
    }

    public virtual int ID
    {
        get
        {
            if (m_Player != null)
            {
                int id = m_Player.NetSitID;
                if (id != -1)
                {
                    // Gives each owner seat a distinct ID for each end of the pair. Example: seat
                    // 3 gives 3 for First and 11 for Second.
                    return id + (int)this.pairIndex * 8;
                }
            }

            return -1;
        }
    }

    public PortalIndex PairIndex
    {
        get { return this.pairIndex; }
    }
    
    public void AddPlayerStartPortal(BrariVex.Player mPlayer)
    {
        players_startPortal.Add(mPlayer);
    }

    public void RemovePlayerStartPortal(BrariVex.Player mPlayer)
    {
        if (players_startPortal.Contains(mPlayer))
        {
            players_startPortal.Remove(mPlayer);
        }
    }

    public void AddPlayerEndPortal(BrariVex.Player mPlayer)
    {
        players_EndPortal.Add(mPlayer);
    }

    public void RemovePlayerEndPortal(BrariVex.Player mPlayer)
    {
        if (players_EndPortal.Contains(mPlayer))
        {
            players_EndPortal.Remove(mPlayer);
        }
    }

    public void Init(BrariVex.Player player, PortalIndex index)
    {
        m_Player = player;
        groupID = m_Player.m_iNGroupID;
        this.pairIndex = index;

        players_startPortal = new List<BrariVex.Player>();
        players_EndPortal = new List<BrariVex.Player>();

        createdTime = Time.time;

        BrariVex.Skill s = m_Player.GetSkill(BrariVex.Skill.enSkillType.Skill_Portal);
        if (s != null)
        {
            life = (s as BrariVex.SkillPortal).PortalLife;
            maxHp = (s as BrariVex.SkillPortal).PortalHp;
            hp = maxHp;
        }

        animObj = transform.Find("machine_013_m").gameObject;
        AnimationUtil.PlayAnimate(animObj, StartAnim, WrapMode.ClampForever);

        // Runs once. On the first event of the start animation it shows the team tag, blue for
        // group 1 and red otherwise, loops the stay animation and then clears itself.
        animObj.GetComponent<AnimationEventManager>().onEvent = () =>
        {
            if (groupID == 1)
            {
                transform.Find("tag_blue").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("tag_red").gameObject.SetActive(true);
            }
            AnimationUtil.PlayAnimate(animObj, StayAnim, WrapMode.Loop);

            animObj.GetComponent<AnimationEventManager>().onEvent = null;
        };
    }

    public override void OnDead()
    {
        if (!isDead)
        {
            // Set before calling Partner.OnDead, so when the partner calls back into this portal
            // the guard stops the recursion.
            isDead = true;

            BrariVex.GameApp.GetInstance().GetGameScene().RemovePortal(this);

            SendItemDestroy();

            if (Partner != null)
            {
                Partner.OnDead();
            }

            AnimationUtil.CrossAnimate(animObj, EndAnim, WrapMode.ClampForever);

            // The object is destroyed only when the end animation raises its event, not at once.
            animObj.GetComponent<AnimationEventManager>().onEvent = () =>
            {
                animObj.GetComponent<AnimationEventManager>().onEvent = null;

                Destroy(gameObject);
            };

            if (m_Player != null)
            {
                // After each portal death, CheckAutoTriggerCD is called on the owner's portal
                // skill.
                BrariVex.Skill s = m_Player.GetSkill(BrariVex.Skill.enSkillType.Skill_Portal);
                if (s != null)
                {
                    (s as BrariVex.SkillPortal).CheckAutoTriggerCD();
                }
            }
        }
    }

    void Update()
    {

        if (!CheckPortalExist())
        {
            return;
        }

        if (!isDead && Partner != null)
        {
            BrariVex.Player mPlayer = BrariVex.GameApp.GetInstance().GetGameScene().GetPlayer();

            if (mPlayer != null && mPlayer.m_iNGroupID == this.groupID)
            {
            	// A player already in either list is skipped, so nobody is sent through twice.
            	if(!players_startPortal.Contains(mPlayer) && !players_EndPortal.Contains(mPlayer))
                {
                   	if (Vector3.Distance(mPlayer.GetTransform().position, transform.position) < EnterRadius)
					{
						StartCoroutine(mPlayer.OnPortal(this));
					}
				}
			}

            // Every player in the recipient list is checked, so the end list is cleared for
            // players other than the local one as well.
            List<BrariVex.Player> list_player = PlayerManager.Instance.GetRecipientPlayerList(true);

            foreach (BrariVex.Player player in list_player)
            {
                if (player != null)
                {
                    if (players_EndPortal.Contains(player) && !players_startPortal.Contains(player) &&
                        Vector3.Distance(player.GetTransform().position, transform.position) > ExitRadius)
                    {
                        RemovePlayerEndPortal(player);
                    }
                }

            }
        }
    }

    bool CheckPortalExist()
    {
        if (this.m_Player == null)
        {
            this.OnDead();
            return false;
        }

        if (this.m_Player.NetID == -1)
        {
            OnDead();
            return false;
        }
        // life 时间到, 死亡
        if (Time.time - createdTime > life)
        {
            this.OnDead();
            return false;
        }

        return true;
    }

    // 受到攻击
    public override void GotHit(ItemOnHitInfo hitInfo)
    {
        // Example: hp 300 and Damage 350 leave -50, which is clamped to 0. OnDead then takes the
        // partner down as well.
        hp -= hitInfo.Damage;

        if (hp <= 0)
        {
            hp = 0;
            OnDead();
        }
    }

    /// <summary>
    /// Does nothing here; because it is virtual, subclasses can override it.
    /// </summary>
    public virtual void DoAfterPortal(BrariVex.Player player)
    {
    }
}
