/*
 * Builds the skill-use payloads a player sends over the network as SFSArrays. The base class
 * writes the number 106, the data type E_SkillStart, the skill type as a float, then position and
 * rotation as three floats each. Each subclass's SetParam also sets the skill type, and its
 * ToSFSArray appends its own fields after the base ones.
 */
using UnityEngine;
using TNetSdk;
using BrariVex;

public class NetworkParam
{
	public NetworkParam()
	{
	}
}	

public class NetworkSkillParam
{
	private GameSetup.NPlayerDataType infoType = GameSetup.NPlayerDataType.E_SkillStart;
	protected Skill.enSkillType m_skillType = Skill.enSkillType.Skill_Roll;
	protected Vector3 m_PlayerPosition;
	protected Vector3 m_PlayerRotation;
    public NetworkSkillParam()
	{
	
	}
	
	public void SetParam(Vector3 player_position,Vector3 player_rotation)
	{
		m_PlayerPosition  = player_position;
		m_PlayerRotation = player_rotation;
	}
	
	public virtual TNetSdk.SFSArray ToSFSArray()
	{
		TNetSdk.SFSArray sfsarray = new TNetSdk.SFSArray();
		sfsarray.AddInt(106);
		sfsarray.AddInt((int)infoType);
		// The skill type enum is stored as a float, so readers find it as a float in the third
		// element.
		sfsarray.AddFloat((int)m_skillType);
		sfsarray.AddFloatArray(new float[3]{m_PlayerPosition.x,m_PlayerPosition.y,m_PlayerPosition.z});
		sfsarray.AddFloatArray(new float[3]{m_PlayerRotation.x,m_PlayerRotation.y,m_PlayerRotation.z});
		return sfsarray;
	}
}

public class NetworkParam_SkillRoll : NetworkSkillParam
{
    protected Vector3 m_RollDir;
	protected Vector3 m_RollBeginDir;
	public NetworkParam_SkillRoll()
	{
	
	}
	
	/// <summary>
	/// Also sets the skill type to Skill_Roll; the roll direction and roll start direction follow
	/// the base fields, three floats each.
	/// </summary>
	public void SetParam(Vector3 player_pos,Vector3 player_rot,Vector3 roll_dir,Vector3 roll_begin_dir)
	{
		SetParam(player_pos,player_rot);
		m_skillType = Skill.enSkillType.Skill_Roll;
		m_RollDir = roll_dir;
		m_RollBeginDir = roll_begin_dir;
	}

	public override TNetSdk.SFSArray ToSFSArray ()
	{
		TNetSdk.SFSArray sfsarray=  base.ToSFSArray();
		sfsarray.AddFloatArray(new float[3]{m_RollDir.x,m_RollDir.y,m_RollDir.z});
		sfsarray.AddFloatArray(new float[3]{m_RollBeginDir.x,m_RollBeginDir.y,m_RollBeginDir.z});
		return sfsarray;
	}
}

public class NetworkParam_SkillThrowGrenade : NetworkSkillParam
{
	protected int m_GrenadeCount = 1;		//发射榴弹的数量
	
	public NetworkParam_SkillThrowGrenade()
	{
		
	}
	
	/// <summary>
	/// Sets the skill type to Skill_FragGrenade; the grenade count, 1 unless set here, follows the
	/// base fields as an int.
	/// </summary>
	public void SetParam(Vector3 player_pos,Vector3 player_rot,int grenade_count)
	{
		SetParam(player_pos,player_rot);
		m_skillType = Skill.enSkillType.Skill_FragGrenade;
		m_GrenadeCount = grenade_count;
	}
	
	public override TNetSdk.SFSArray ToSFSArray ()
	{
		TNetSdk.SFSArray sfsarray = base.ToSFSArray();
		sfsarray.AddInt(m_GrenadeCount);
		return sfsarray;
	}
}
