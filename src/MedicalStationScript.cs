/*
 * Runs a team-owned healing station that lives for a set time, takes damage, and removes itself
 * when its owner is gone, its life runs out or its hit points reach zero. Set MaxHp and Life
 * before Init, because Init copies maxHp into hp and Update compares elapsed time with life. Each
 * frame, Update first checks that the station should still exist. About once a second it then
 * hands the station to the local player's CheckMedicalStationEffect, and it tracks whether the
 * local player, if on the same team, crossed the buff radius. Every death path goes through
 * OnDead, which acts once and notifies the local player through ResetPlayerBestMedicalStation.
 */
using UnityEngine;
using System.Collections.Generic;

public class MedicalStationScript : ItemScript {

    /// <summary>
    /// Distance in world units from the station's position. CheckInBuffRange and the enter/exit
    /// tracking both use a strict less-than, so a point exactly 6.5 units away counts as outside.
    /// </summary>
    public const float BuffRadius = 6.5f;

    private float hp;
    private float maxHp;

    private float life;
    private float addHpPerSec;

    private bool isDead;

    private float createdTime;
    private float lastCheckBuffTime;

    private Transform stationTransform;

    /// <summary>
    /// Team of the owner, copied in Init; only a local player with this group ID is tracked for
    /// entering and leaving.
    /// </summary>
    private int groupID = -1;

    /// <summary>
    /// In the shown code this list only ever holds the local player. It records whether that player
    /// was inside the radius on the last frame, so ResetPlayerBestMedicalStation runs only when the
    /// player crosses the edge.
    /// </summary>
    private List<BrariVex.Player> players_inStation;

    public override ItemObjType GetItemType()
    {
        return ItemObjType.MedicalStation;
    }

    public float MaxHp
    {
        set { maxHp = value; }
    }

    public float Life
    {
        set { life = value; }
    }

    public float AddHpPerSec
    {
        get { return addHpPerSec; }
        set { addHpPerSec = value; }
    }

    public bool IsDead
    {
        get { return isDead; }
    }

    public bool CheckInBuffRange(Vector3 pos)
    {
        // Needs Init to have run first, since stationTransform is set there.
        return Vector3.Distance(pos, stationTransform.position) < BuffRadius;
    }

    public void Init(BrariVex.Player player)
    {
        this.m_Player = player;
        this.groupID = player.m_iNGroupID;

        // Both timers start at creation, so the first effect check comes one second after Init.
        createdTime = Time.time;
        lastCheckBuffTime = createdTime;

        hp = maxHp;
        stationTransform = transform;

        players_inStation = new List<BrariVex.Player>();

        AnimationUtil.PlayAnimate(gameObject, "Working", WrapMode.Once);

        if (BrariVex.GameApp.GetInstance().GetGameScene().GetPlayer() != null)
        {
            BrariVex.GameApp.GetInstance().GetGameScene().GetPlayer().ResetPlayerBestMedicalStation();
        }
    }

    public override void OnDead()
    {
        if (!isDead)
        {
            isDead = true;

            SendItemDestroy();

            // Unity defers Destroy until after the current frame's updates, so the position reads
            // below still see this object.
            Destroy(gameObject);
            GameObject go = Instantiate(PrefabCache.Load<GameObject>("SkillEffect/BuildTowerDestroy"), gameObject.transform.position, Quaternion.identity) as GameObject;

            Destroy(go, 1.0f);

            if (Utils.SoundOn)
            {
                GameObject skillAudioPlayer = new GameObject("_TowerDestroyAudio");
                skillAudioPlayer.transform.position = this.transform.position;
                TAudioController ptac = skillAudioPlayer.AddComponent<TAudioController>();
                ptac.useAuidoEvent = true;

                ptac.PlayAudio("skill_turrent_explo");
                GameObject.Destroy(skillAudioPlayer, 1.0f);
            }

            if (BrariVex.GameApp.GetInstance().GetGameScene().GetPlayer() != null)
            {
                BrariVex.GameApp.GetInstance().GetGameScene().GetPlayer().ResetPlayerBestMedicalStation();
            }
        }
    }

    void Update()
    {

        if (!CheckPortalExist())
        {
            return;
        }

        // Limits the effect check to at most once per elapsed second. lastCheckBuffTime is set to
        // the current time rather than advanced by one, so a long frame does not queue extra
        // checks.
        if (Time.time - lastCheckBuffTime >= 1)
        {
            if (BrariVex.GameApp.GetInstance().GetGameScene().GetPlayer() != null)
            {
                BrariVex.GameApp.GetInstance().GetGameScene().GetPlayer().CheckMedicalStationEffect(this);
            }
            lastCheckBuffTime = Time.time;
        }

        CheckPlayerEnterOrExit();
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

    void CheckPlayerEnterOrExit()
    {
        BrariVex.Player mPlayer = BrariVex.GameApp.GetInstance().GetGameScene().GetPlayer();

        if (mPlayer == null)
            return;

        if (mPlayer.m_iNGroupID != groupID)
        {
            return;
        }

        if (Vector3.Distance(mPlayer.GetTransform().position, transform.position) < BuffRadius)
        {
            if (!players_inStation.Contains(mPlayer))
            {
                mPlayer.ResetPlayerBestMedicalStation();
                players_inStation.Add(mPlayer);
            }
        }
        else
        {
            if (players_inStation.Contains(mPlayer))
            {
                mPlayer.ResetPlayerBestMedicalStation();
                players_inStation.Remove(mPlayer);
            }
        }
    }

    // 受到攻击
    public override void GotHit(ItemOnHitInfo hitInfo)
    {
        // Example: hp 100 and Damage 150 leave -50, which is clamped to 0 before OnDead. Later
        // hits call OnDead again, and its isDead guard ignores them.
        hp -= hitInfo.Damage;

        if (hp <= 0)
        {
            hp = 0;
            OnDead();
        }
    }
}
