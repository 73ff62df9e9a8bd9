/*
 * Maps each prop type to a prefab resource path, a bone path under the avatar's skeleton and a
 * local position, rotation and scale, then instantiates the prefab and attaches it. PropsInfo
 * holds per-prop shop and stat data, and a Props instance keeps only the type it was built from.
 * MountProps is static and needs no instance. Its switch picks the placement values, sometimes
 * varied by avatar type or mount context, and an empty resource path at the end means nothing is
 * spawned and null is returned. For some head items it also disables renderers on the avatar's
 * direct children whose names start with helmet_.
 */
using System;
using UnityEngine;

namespace BrariVex
{
	public class Props
	{
		/// <summary>
		/// Where a mounted prop will be shown. MountProps reads it only for Prop_Christmas2014Pet,
		/// to pick a different position in the Shop and ShowPanel contexts.
		/// </summary>
		public enum PropsMountType
		{
			Player,
			Shop,
			ShowPanel,
		}

		/// <summary>
		/// Body slot a prop occupies, stored in PropsInfo.m_PartType. MountProps does not read it
		/// and picks its bone from the prop type instead.
		/// </summary>
		public enum enPropsPartType
		{
			Body_Misc = 0x00,
			Body_Head = 0x01,
			Body_Body = 0x02,
			Body_Pet = 0x03,
		}
		
		/// <summary>
		/// MountProps relies on these values and names. The Halloween day items build their
		/// resource suffix from the offset to Prop_HalloweenDayItem1, so those seven members must
		/// stay consecutive. Many cases use the member name itself as the prefab name under Props,
		/// so renaming a member changes which resource loads.
		/// </summary>
		public enum enPropsType
		{
			/// <summary>
			/// 无
			/// </summary>
			None	= 0x00,
			/// <summary>
			/// 猎艳鸭
			/// </summary>
			Prop_LieYan = 0x01,
			/// <summary>
			/// 空步面容
			/// </summary>
			Prop_KongBuMianRong = 0x02,
			/// <summary>
			/// 自由之翼
			/// </summary>
			Prop_ZiYouZhiYi	= 0x03,
			/// <summary>
			/// 光辉之炫
			/// </summary>
			Prop_GuangHuiZuJi = 0x04,
			/// <summary>
			/// 翅膀1
			/// </summary>
			Prop_Wing01 = 0x05,
			/// <summary>
			/// 翅膀2
			/// </summary>
			Prop_Wing02 = 0x06,
			/// <summary>
			/// 万圣节日道具1
			/// </summary>
			Prop_HalloweenDayItem1 = 0x07,
			/// <summary>
			/// 万圣节日道具2
			/// </summary>
			Prop_HalloweenDayItem2 = 0x08,
			/// <summary>
			/// 万圣节日道具3
			/// </summary>
			Prop_HalloweenDayItem3 = 0x09,
			/// <summary>
			/// 万圣节日道具4
			/// </summary>
			Prop_HalloweenDayItem4 = 0x0A,
			/// <summary>
			/// 万圣节日道具5
			/// </summary>
			Prop_HalloweenDayItem5 = 0x0B,
			/// <summary>
			/// 万圣节日道具6
			/// </summary>
			Prop_HalloweenDayItem6 = 0x0C,
			/// <summary>
			/// 万圣节日道具7
			/// </summary>
			Prop_HalloweenDayItem7 = 0x0D,
			/// <summary>
			/// 驯鹿头套1
			/// </summary>
			Prop_AntlerHeaddress1 = 0x0E,
			/// <summary>
			/// 驯鹿头套2
			/// </summary>
			Prop_AntlerHeaddress2 = 0x0F,
			/// <summary>
			/// 驯鹿头套3
			/// </summary>
			Prop_AntlerHeaddress3 = 0x10,
			/// <summary>
			/// 圣诞节头饰一
			/// </summary>
			Prop_ChristmasHat1	= 0x11,
			/// <summary>
			/// 圣诞节头饰二
			/// </summary>
			Prop_ChristmasHat2	= 0x12,
			/// <summary>
			/// 圣诞节头饰三
			/// </summary>
			Prop_ChristmasHat3	= 0x13,
			/// <summary>
			/// 搞怪装饰01
			/// </summary>
			Prop_FunnyHat1 = 0x14,
			/// <summary>
			/// 搞怪装饰02
			/// </summary>
			Prop_FunnyHat2 = 0x15,
			/// <summary>
			/// 搞怪装饰03
			/// </summary>
			Prop_FunnyHat3 = 0x16,
			/// <summary>
			/// 机械眼
			/// </summary>
			Prop_MechanicalEye = 0x17,

			//
			// 2014-10-07 万圣节活动专属物品
			//
			Prop_Death_Head = 0x18,	// 死神 套装2
			Prop_Death_Wing = 0x19, // 死神 套装2

			Prop_Frankenstein_Head = 0x1A,	// 科学怪人 套装2
			Prop_Frankenstein_Wing = 0x1B, // 科学怪人 套装2

			Prop_Diving_Head = 0x1C,	// 潜水员 套装2
			Prop_Diving_Wing = 0x1D, // 潜水员 套装2

			Prop_Ninja_Head = 0x1E,		// 忍者 套装2
			Prop_Ninja_Wing = 0x1F, // 忍者 套装2

			Prop_BlackAngel = 0x20, // 黑翅膀 

			Prop_Clown_Head = 0x21,	// 小丑 头
			Prop_Clown_Wing = 0x22, // 小丑仿生体

			Prop_Devil_Head = 0x23,	// 小恶魔 头
			Prop_Devil_Wing = 0x24, // 小恶魔仿生体

			Prop_Ghost_Head = 0x25, // 鬼
			Prop_Ghost_Wing = 0x26, // 鬼

			Prop_Pirate_Head = 0x27,	// 海盗头饰
			Prop_Pirate_Wing = 0x28, // 海盗仿生体

			Prop_HalloweenPet = 0x29, // 葫芦蜡烛 萌宠

			//
			// 2014-12-02
			//
			Prop_Bear_Wing = 0x2A,
			Prop_ChristmasTree_Wing = 0x2B,

			Prop_ChristmasSnowMan_Head = 0x2C,
			Prop_ChristmasSnowMan_Wing = 0x2D,

			Prop_Christmas2014Pet = 0x2E,

			Prop_JingJu_Head = 0x2F,
			Prop_JingJu_Wing = 0x30,
		};

		/// <summary>
		/// Per-prop data record: prices in three currencies, discount and sell-end state, bonuses
		/// and a partner prop type. Only m_Type is read in this file, by the Props constructor.
		/// </summary>
		public class PropsInfo
		{
			public Props.enPropsType		m_Type = Props.enPropsType.None;					// 道具类型
			public Props.enPropsPartType	m_PartType = Props.enPropsPartType.Body_Misc;		// 道具种类
			public string					m_Name = string.Empty;					// 道具名字
			public string					m_IconName = string.Empty;				// 图标名字
			public string					m_Introduction = string.Empty;			// 道具介绍
			public bool						m_bIsGift = false;						// 是否特殊道具（可以转送给其他玩家的道具）
			public int						m_BuyGold = 0;							// 所需金币
			public int						m_BuyCrystal = 0;						// 所需水晶
			public int						m_BuyObsidian = 0;						// 所需黑曜石
			public bool						isDiscount = false;						// 是否打折
			public float					discountValue;							// 折扣
			public bool						m_bSellEnd = false;						// 结束买卖
			public DateTime					m_SellEndTime;							// 结束时间
			public int						m_GloryAdditive = 0;					// 战功产出加成(百分比)
			public int						HpAdd = 0;
			public Props.enPropsType		m_PartnerType = Props.enPropsType.None; // 伴侣装备类型
			public string					m_SuitDesc;								// 套装描述
		};

		// member
		private enPropsType				m_Type = enPropsType.None;

		// construct function
		public Props(PropsInfo propsInfo) 
		{
			// Only the type is copied; nothing else from propsInfo is kept, and a null propsInfo
			// throws here.
			PropsType = propsInfo.m_Type;
		}
		
		// get/set function
		public enPropsType PropsType
		{
			get{return m_Type;}
			set{m_Type = value;}
		}

		// statics
		public static GameObject MountProps(Transform avatarTransform, Avatar.AvatarType avatarType, enPropsType propsType, PropsMountType mountType = PropsMountType.Player)
		{
			// Set by the head cases that spawn under Bip01 Head. After mounting, it makes the loop
			// below disable the helmet_ renderers.
			bool bDisableHelmet = false;

			// Defaults carry through for anything a case does not set. An empty resPath means no
			// prop is spawned, an empty mountRoot attaches to the avatar root, and zero position,
			// identity rotation and unit scale apply otherwise.
			string resPath = string.Empty;
			string mountRoot = string.Empty;
			Vector3 localPos = Vector3.zero;
			Vector3 localScale = Vector3.one;
			Quaternion localRotation = Quaternion.identity;

			// Types with no case here, such as None, leave resPath empty and so make the method
			// return null.
			switch ( propsType )
			{
			case enPropsType.Prop_LieYan:
				resPath = "Props/Prop_LieYan";
				// Bone paths are relative to avatarTransform and are resolved with Transform.Find,
				// so they must match the skeleton hierarchy exactly.
				mountRoot = "Bip01/UpBodyRotate/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head/Bip01 HeadNub";
				localPos = new Vector3(-0.21f, -0.02f, 0f);
				break;

			case enPropsType.Prop_KongBuMianRong:
				resPath = "Props/Prop_KongBuMianRong";
				mountRoot = "Bip01/UpBodyRotate/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head";
				localPos = new Vector3(-0.38f, 0.39f, 0f);
				localRotation = Quaternion.Euler(270f, 90f, 0f);
				localScale = new Vector3(0.169f, 0.186f, 0.153f);
				// Avatar_019 overrides both position and scale; the rotation set above still
				// applies.
				if (avatarType == Avatar.AvatarType.Avatar_019)
				{
					localPos = new Vector3(-0.93f, 0.247f, 0f);
					localScale = new Vector3(0.3f, 0.4f, 0.3f);
				}
				break;

			case enPropsType.Prop_ZiYouZhiYi:
				resPath = "Props/Prop_ZiYouZhiYi";
				mountRoot = "Bip01/UpBodyRotate/Bip01 Spine/Bip01 Spine1";
				localPos = new Vector3(-0.1f, -0.27f, 0f);
				localRotation = Quaternion.Euler(0f, -90f, -180f);
				localScale = new Vector3(1.5f, 1.5f, 1.5f);
				break;

			case enPropsType.Prop_GuangHuiZuJi:
				resPath = "Props/Prop_GuangHuiZuJi";
				// An empty root makes this prop a direct child of the avatar rather than of a
				// bone.
				mountRoot = string.Empty;
				localPos = new Vector3(0f, 0.12f, 0f);
				break;

			case enPropsType.Prop_Wing01:
				resPath = "Misc/Wing01";
				mountRoot = "Bip01/UpBodyRotate/Bip01 Spine/Bip01 Spine1";
				localPos = new Vector3(0f, -0.75f, 0f);
				localRotation = Quaternion.Euler(0f, -90f, -180f);
				break;

			case enPropsType.Prop_Wing02:
				resPath = "Misc/Wing02";
				mountRoot = "Bip01/UpBodyRotate/Bip01 Spine/Bip01 Spine1";
				localPos = new Vector3(0.21f, -0.36f, 0f);
				localRotation = Quaternion.Euler(0f, -90f, -180f);
				break;

			case enPropsType.Prop_HalloweenDayItem1:
			case enPropsType.Prop_HalloweenDayItem2:
			case enPropsType.Prop_HalloweenDayItem3:
			case enPropsType.Prop_HalloweenDayItem4:
			case enPropsType.Prop_HalloweenDayItem5:
			case enPropsType.Prop_HalloweenDayItem6:
			case enPropsType.Prop_HalloweenDayItem7:
				// Avatar_011 gets no Halloween head item at all, so MountProps returns null for
				// it.
				if (avatarType == Avatar.AvatarType.Avatar_011)
				{
					resPath = string.Empty;
				}
				else
				{
					// Builds the suffix from the offset. Prop_HalloweenDayItem3 is 0x09, minus
					// 0x07 plus 1 gives 3, so the path is Props/Prop_HalloweenItem03. The fixed 0
					// prefix fits only while the result stays below 10, which holds for these
					// seven members.
					resPath = "Props/Prop_HalloweenItem0" + ((int)propsType - (int)enPropsType.Prop_HalloweenDayItem1 + 1).ToString();
					mountRoot = "Bip01/UpBodyRotate/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head";
					bDisableHelmet = true;
				}
				break;

			case enPropsType.Prop_AntlerHeaddress1:
			case enPropsType.Prop_AntlerHeaddress2:
			case enPropsType.Prop_AntlerHeaddress3:
				// Enum ToString gives the member name, for example Props/Prop_AntlerHeaddress2.
				resPath = "Props/" + propsType.ToString();
				mountRoot = "Bip01/UpBodyRotate/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head";
				if (avatarType == Avatar.AvatarType.Avatar_019)
				{
					localPos = new Vector3(-0.333f, -0.153f, 0f);
				}
				break;

			case enPropsType.Prop_ChristmasHat1:
			case enPropsType.Prop_ChristmasHat2:
			case enPropsType.Prop_ChristmasHat3:
				// For these hats the excluded avatar is Avatar_010, not Avatar_011 as in the other
				// head groups.
				if (avatarType == Avatar.AvatarType.Avatar_010)
				{
					resPath = string.Empty;
				}
				else
				{
					resPath = "Props/" + propsType.ToString();
					mountRoot = "Bip01/UpBodyRotate/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head";
					if (avatarType == Avatar.AvatarType.Avatar_019)
					{
						localPos = new Vector3(-0.369f, -0.2f, 0f);
						
						// Hat 3 replaces the Avatar_019 position just set, moving x from -0.369 to
						// -0.64.
						if (propsType == enPropsType.Prop_ChristmasHat3)
						{
							localPos = new Vector3(-0.64f, -0.2f, 0f);
						}
					}

				}
				break;

			// These cases have no body of their own and fall through into the head group below,
			// sharing its Avatar_011 exclusion and helmet hiding.
			case enPropsType.Prop_FunnyHat1:
			case enPropsType.Prop_FunnyHat2:
			case enPropsType.Prop_FunnyHat3:

			// 2014-10-07 万圣节活动专属物品
			case enPropsType.Prop_Death_Head:
			case enPropsType.Prop_Frankenstein_Head:
			case enPropsType.Prop_Diving_Head:
			case enPropsType.Prop_Ninja_Head:
			case enPropsType.Prop_ChristmasSnowMan_Head:
			case enPropsType.Prop_JingJu_Head:
				if (avatarType == Avatar.AvatarType.Avatar_011)
				{
					resPath = string.Empty;
				}
				else
				{
					resPath = "Props/" + propsType.ToString();
					mountRoot = "Bip01/UpBodyRotate/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head";
					bDisableHelmet = true;
				}
				break;

			// With no mountRoot the eye is parented to the avatar root, at the same offset the
			// pets use.
			case enPropsType.Prop_MechanicalEye:
				resPath = "Props/" + propsType.ToString();
				localPos = new Vector3(-1.2f, 2.3f, -0.52f);
				break;

			case enPropsType.Prop_Clown_Head:
			case enPropsType.Prop_Devil_Head:
			case enPropsType.Prop_Ghost_Head:
			case enPropsType.Prop_Pirate_Head:
				if (avatarType == Avatar.AvatarType.Avatar_011)
				{
					resPath = string.Empty;
				}
				else
				{
					resPath = "Props/" + propsType.ToString();
					mountRoot = "Bip01/UpBodyRotate/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 Head";
					bDisableHelmet = true;

					if (propsType == enPropsType.Prop_Clown_Head)
					{

					}
				}
				break;

			// 万圣节活动专属 通用挂接
			case enPropsType.Prop_Death_Wing:
			case enPropsType.Prop_Frankenstein_Wing:
			case enPropsType.Prop_Diving_Wing:
			case enPropsType.Prop_Ninja_Wing:
			case enPropsType.Prop_BlackAngel:
				// Concatenating the enum gives the same member name as ToString. These wings keep
				// the default zero position under Spine1 and, unlike the Bear_Wing group, also
				// spawn for Avatar_011.
				resPath = "Props/" + propsType;
				mountRoot = "Bip01/UpBodyRotate/Bip01 Spine/Bip01 Spine1";
				break;

			case enPropsType.Prop_Clown_Wing:
			case enPropsType.Prop_Devil_Wing:
			case enPropsType.Prop_Ghost_Wing:
			case enPropsType.Prop_Pirate_Wing:
				resPath = "Props/" + propsType.ToString();
				mountRoot = "Bip01/UpBodyRotate/Bip01 Spine/Bip01 Spine1";
				
				// Each wing in this group gets its own downward y offset under Spine1.
				if (propsType == enPropsType.Prop_Clown_Wing)
				{
					localPos = new Vector3(0f, -0.31f, 0f);
				}
				if (propsType == enPropsType.Prop_Devil_Wing)
				{
					localPos = new Vector3(0f, -0.38f, 0f);
				}
				if (propsType == enPropsType.Prop_Ghost_Wing)
				{
					localPos = new Vector3(0f, -0.30f, 0f);
				}
				if (propsType == enPropsType.Prop_Pirate_Wing)
				{
					localPos = new Vector3(0f, -0.378f, 0f);
				}
				break;

			case enPropsType.Prop_HalloweenPet:
				resPath = "Props/" + propsType.ToString();
				localPos = new Vector3(-1.2f, 2.3f, -0.52f);
				break;

			case enPropsType.Prop_Bear_Wing:
			case enPropsType.Prop_ChristmasTree_Wing:
			case enPropsType.Prop_ChristmasSnowMan_Wing:
			case enPropsType.Prop_JingJu_Wing:
				// The same Avatar_011 exclusion as the head groups, applied here to wings.
				if (avatarType == Avatar.AvatarType.Avatar_011)
				{
					resPath = string.Empty;
				}
				else
				{
					resPath = "Props/" + propsType.ToString();
					mountRoot = "Bip01/UpBodyRotate/Bip01 Spine/Bip01 Spine1";
					if (propsType == enPropsType.Prop_Bear_Wing)
					{
						localPos = new Vector3(0f, -0.463f, 0f);
					}
					if(propsType == enPropsType.Prop_ChristmasTree_Wing)
					{
						localPos = new Vector3(0f, -0.49f, 0f);
					}
					if(propsType == enPropsType.Prop_ChristmasSnowMan_Wing)
					{
						localPos = new Vector3(0f, -0.473f, 0f);
					}

					if(propsType == enPropsType.Prop_JingJu_Wing)
					{
						localPos = new Vector3(0f, -0.3f, 0f);
					}
				}
				break;

			case enPropsType.Prop_Christmas2014Pet:
				resPath = "Props/" + propsType.ToString();
				localPos = new Vector3(-1.2f, 2.3f, -0.52f);
				// Shop and ShowPanel replace the in-game offset with their own fixed position.
				if (mountType == PropsMountType.Shop || mountType == PropsMountType.ShowPanel)
				{
					localPos = new Vector3(-0.65f, 1.49f, -1f);
				}
				break;
			}

			if (!string.IsNullOrEmpty(resPath))
			{
				GameObject propsObject = GameObject.Instantiate(Resources.Load(resPath)) as GameObject;
				if (!string.IsNullOrEmpty(mountRoot))
				{
					// If the bone path is not found, Find returns null, so the prop gets no parent
					// and localPos becomes a world position.
					propsObject.transform.parent = avatarTransform.Find(mountRoot);
				}
				else
				{
					propsObject.transform.parent = avatarTransform;
				}
				// Names the instance after the last path segment, so Props/Prop_Ninja_Head yields
				// Prop_Ninja_Head.
				propsObject.name = resPath.Substring(resPath.LastIndexOf('/') + 1);
				propsObject.transform.localPosition = localPos;
				// Scale is written only when a case changed it from one; otherwise it is left as
				// it was after reparenting.
				if (localScale != Vector3.one)
				{
					propsObject.transform.localScale = localScale;
				}
				propsObject.transform.localRotation = localRotation;

				if (bDisableHelmet)
				{
					// Only direct children of avatarTransform are checked. Matching renderers are
					// disabled rather than removed, and nothing here turns them back on.
					for (int i = 0; i < avatarTransform.childCount; ++i)
					{
						Transform child = avatarTransform.GetChild(i);
						if (child.name.StartsWith("helmet_"))
						{
							SkinnedMeshRenderer render = child.GetComponent<SkinnedMeshRenderer>();
							if (render != null) 
							{
								render.enabled = false;
							}
						}
					}
				}
				
				return propsObject;
			}
			return null;
		}
	};
}
