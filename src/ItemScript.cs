/*
 * Defines the base behaviour for placed skill items and the hit record they exchange.
 * ItemScript.OnHit turns a weapon hit into an ItemOnHitInfo. Offline it applies the hit at once
 * through the overridable GotHit. In network play the attacker's master client serializes it with
 * DataToString and sends it toward the item owner's NetID. Either way, a hit effect and a floating
 * hit result are shown once the hit was handled. Subclasses override GetItemType, GotHit,
 * CreateHitEffect and OnDead, and call SendItemDestroy when destroyed.
 */
using System.Globalization;
using UnityEngine;
using BrariVex;

public class ItemOnHitInfo
{
    public int ID = -1;
    public float Damage;
    public bool ShieldIgnore;
    public ItemScript.ItemObjType ItemType;
    public WeaponCategory WeaponCategory;

    /// <summary>
    /// Builds one tab-separated key/value line per field, each ending in a newline; WeaponCategory
    /// is not included. For Damage 12.5, ShieldIgnore true, AdvancingShield and ID -1, the four
    /// lines are D 12.5, SI 1, IT 1 and ID -1. The invariant culture keeps the decimal point as a
    /// dot, so ParseFromString reads it the same on every locale.
    /// </summary>
    public string DataToString()
    {
        string dataString = string.Empty;
        dataString += "D\t" + Damage.ToString(CultureInfo.InvariantCulture) + "\n";
        dataString += "SI\t" + (ShieldIgnore ? 1 : 0).ToString() + "\n";
        dataString += "IT\t" + ((int)ItemType).ToString() + "\n";
        dataString += "ID\t" + ID.ToString() + "\n";
        return dataString;
    }

    public void ParseFromString(string strHitInfo)
    {
        // Lines with fewer than two tab-separated fields are skipped, such as the empty one after
        // the final newline. Unknown keys are ignored, missing keys leave fields unchanged, and a
        // malformed number makes the Parse call throw.
        string[] strLines = strHitInfo.Split('\n');
        for (int i = 0; i < strLines.Length; i++)
        {
            string[] strSubData = strLines[i].Split('\t');
            if (strSubData.Length >= 2)
            {
                string strData_Key = strSubData[0].Trim();
                string strData_Value = strSubData[1].Trim();

                if (strData_Key == "D")
                {
                    Damage = float.Parse(strData_Value, CultureInfo.InvariantCulture);
                }
                else if (strData_Key == "SI")
                {
                    // Any nonzero value counts as true.
                    ShieldIgnore = int.Parse(strData_Value) == 0 ? false : true;
                }
                else if (strData_Key == "IT")
                {
                    ItemType = (ItemScript.ItemObjType)int.Parse(strData_Value);
                }
                else if (strData_Key == "ID")
                {
                    ID = int.Parse(strData_Value);
                }
            }
        }
    }
}

public class ItemScript : MonoBehaviour
{
    /// <summary>
    /// These numbers travel as the IT field and as the value in SendItemDestroy, so renumbering
    /// changes what peers receive.
    /// </summary>
    public enum ItemObjType
    {
        TrainEnemy = 0,
        AdvancingShield = 1,
        SkillTower = 2,
        Portal = 3,
        MedicalStation = 4,
        Fenshen = 5,
        GhostPumpkin = 6,
        SpiderRobot = 7,
        RemoteAircraft = 8,
        SniperShield = 9,
        SkillTowerEngineer = 10,
        SkillItemCount = 11,
        SceneShield = 12,
    }

    protected Player m_Player;

    public Player GetOwnerPlayer()
    {
        return m_Player;
    }
	
	public virtual ItemObjType GetItemType()
    {
        return ItemObjType.TrainEnemy;
    }

	public virtual void GotHit(ItemOnHitInfo hitInfo)
    {
    }

    public virtual void OnHit(WeaponHitInfo hitInfo, Player playerCauseHit)
    {
        bool bSendHitResult = false;
        if (!GameApp.GetInstance().GetGameData().IsNetPlayMode)
        {
            ItemOnHitInfo info = new ItemOnHitInfo();
            info.Damage = hitInfo.damage;
            info.ShieldIgnore = hitInfo.shieldIgnore;
            info.ItemType = GetItemType();
            info.WeaponCategory = hitInfo.weaponCategory;
            GotHit(info);
            bSendHitResult = true;
        }
        else
        {
            // In network play nothing is sent unless the item has an owner, the attacker is in
            // another group and is master here, and the owner's NetID is not -1; playerCauseHit
            // must be non-null on this path.
            if (m_Player != null && m_Player.m_iNGroupID != playerCauseHit.m_iNGroupID)
            {
                if (GameApp.GetInstance().GetGameScene().IsMaster(playerCauseHit))
                {
                    int netID = m_Player.NetID;
                    if (netID != -1)
                    {
                        ItemOnHitInfo info = new ItemOnHitInfo();
                        info.Damage = hitInfo.damage;
                        info.ShieldIgnore = hitInfo.shieldIgnore;
                        info.ItemType = GetItemType();
                        string strData = info.DataToString();

                        GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_ItemHitted, strData, netID);
                        bSendHitResult = true;
                    }
                }
            }
        }

        if (bSendHitResult)
        {
            CreateHitEffect(hitInfo.hitPoint);
            PlayerHitProperty hitProperty = new PlayerHitProperty();
            hitProperty.m_weaponCat = hitInfo.weaponCategory;
            hitProperty.m_Damage = hitInfo.damage;
            hitProperty.m_bCrit = hitInfo.crit;
            hitProperty.m_bHeadShot = false;
            hitProperty.m_bEvasion = false;
            // The hit result is shown 2.1 units above the item's origin, with headshot and evasion
            // always cleared.
            GameApp.GetInstance().GetGameScene().HandleHitResult(
                hitProperty,
                transform.position + new Vector3(0.0f, 2.1f, 0.0f));
        }
    }

    protected virtual void CreateHitEffect(Vector3 effectPosition)
    {
    }

    protected virtual void SendItemDestroy()
    {
        // The message goes out only in network play and only from the client that is master for
        // the owner, so one destroy message is sent per item.
        if (GameApp.GetInstance().GetGameData().IsNetPlayMode
            && GameApp.GetInstance().GetGameScene().IsMaster(m_Player))
        {
            GameSetup.Instance.ReqSyncPlayerInfo(GameSetup.NPlayerDataType.E_ItemDestroy, (float)GetItemType(), -1);
        }
    }

    public virtual void OnDead()
    {
    }
}
