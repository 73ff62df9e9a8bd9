/*
 * Shows a skill preview for one avatar type and level. PreviewSkill looks up that level's skill,
 * fills the name and description labels, and rebuilds the grid with one icon per preview image and
 * one toggle per icon, spaced beneath the icons. It then resets the scroll view. Icons and toggles
 * are clones of hidden prefab objects, kept in two lists that share the same indexes. Each frame,
 * Update finds the icon whose world x is closest to the toggle prefab and turns that index's
 * toggle on, so the toggles follow the scrolling.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrariVex
{
	public class ProfessionSkillPreviewPanel: MonoBehaviour
	{
		public UILabel name_;
		public UILabel desc_;
		public UISprite skill_img_prefab_group1_;
		public UISprite skill_img_prefab_group2_;
		public UIToggle slider_toggle_prefab_;
		public UIScrollView scroll_view_;
		public UIGrid ui_grid_;
		
		/// <summary>
		/// The two lists run in parallel: entry i of each belongs to the same preview icon, and
		/// Update reads both with one index.
		/// </summary>
		private List<UISprite> skill_img_list_;
		private List<UIToggle> skill_slider_toggle_list_;
		void Awake()
		{
			this.skill_img_list_ = new List<UISprite>();
			this.skill_slider_toggle_list_ = new List<UIToggle>();
			
			// The prefabs stay inactive in the scene; only the clones made in PreviewSkill are
			// activated.
			skill_img_prefab_group1_.gameObject.SetActive(false);
			skill_img_prefab_group2_.gameObject.SetActive(false);
			slider_toggle_prefab_.gameObject.SetActive(false);
		}
		
		public void PreviewSkill(Avatar.AvatarType avt_type, int avt_level)
		{
			List<Skill.SkillInfo> skill_info_list = ConfigManager.Instance().GetDataConfig().GetAvatarIndividualSkills(avt_type, avt_level);
			if (skill_info_list.Count > 0)
			{
				// Takes the first entry whose level equals avt_level. If none matches, the panel
				// is left unchanged and no escape handler is pushed.
				Skill.SkillInfo skill_info = skill_info_list.Find(delegate (Skill.SkillInfo item) { return item.m_avatarLevel == avt_level; });
				if (skill_info != null)
				{
					// A handler is pushed on each successful preview, keyed by this panel's hash
					// code; on escape it sends ClosePanel to this object.
					HandleEscapeScript.Push( EventClosureFactory.CreateSendMessageEventHashCode (this.GetHashCode(), this.gameObject, "ClosePanel", SendMessageOptions.DontRequireReceiver, null ));
					
					name_.text = "LV" + avt_level + " " + skill_info.m_Name;
					desc_.text = skill_info.m_Introduction;
					
					//Destroy all...
					foreach(var slider in skill_slider_toggle_list_)
					{
						Destroy(slider.gameObject);
					}
					skill_slider_toggle_list_.Clear();
					
					// Old icons are detached from the grid before Destroy, which Unity defers to
					// frame end, so the grid does not lay them out again.
					var child_list = ui_grid_.GetChildList();
					foreach(var child in child_list)
					{
						ui_grid_.RemoveChild(child);
						Destroy(child.gameObject);
					}
					
					ui_grid_.repositionNow = true;
					
					
					skill_img_list_.Clear();
					
					for (int i = 0; i < skill_info.indivisual_skill_preview_icon_list_.Count; i++)
					{
						var sprite_name = skill_info.indivisual_skill_preview_icon_list_[i];
						{
							GameObject skill_img_prefab = null;
							//if this avatar should use another prefab, here you can change it
							if ((int) avt_type <= 17)
							{
								skill_img_prefab = skill_img_prefab_group1_.gameObject;
							}
							else
							{
								skill_img_prefab = skill_img_prefab_group2_.gameObject;
							}

							GameObject skill_img_gameobj = NGUITools.AddChild(ui_grid_.gameObject, skill_img_prefab);
							skill_img_gameobj.SetActive(true);
							UISprite skill_img = skill_img_gameobj.GetComponent<UISprite>();
							skill_img.spriteName = sprite_name;
							skill_img_list_.Add(skill_img);
						
							ui_grid_.repositionNow = true;
							
							
							// Toggles are parented to the panel, not the grid, so they stay in
							// place while the icons scroll.
							GameObject slider_gameobj = NGUITools.AddChild(this.gameObject, slider_toggle_prefab_.gameObject);
							slider_gameobj.SetActive(true);
							UIToggle slider = slider_gameobj.GetComponent<UIToggle>();
							skill_slider_toggle_list_.Add(slider);
							
							slider_gameobj.transform.localPosition = new Vector3(GetXPositionOfIndex(i, skill_info.indivisual_skill_preview_icon_list_.Count), 
																			slider_toggle_prefab_.transform.localPosition.y,
																			slider_toggle_prefab_.transform.localPosition.z);
						}
					}
					
					scroll_view_.ResetPosition();
				}
			}
		}
		
		/// <summary>
		/// Centres max_count toggles on the prefab's x with a fixed gap of 20. For 3 toggles the
		/// offset is 20*2/2 = 20, giving x-20, x and x+20. For 4 toggles it is 30, giving x-30,
		/// x-10, x+10 and x+30.
		/// </summary>
		private float GetXPositionOfIndex(int index, int max_count)
		{
			var current_index = index;
			var orig_pos = slider_toggle_prefab_.transform.localPosition;
			
			var gap_each_toggle = 20f;
			var left_limit = gap_each_toggle * (max_count - 1)/2;
			var x_pos_base = orig_pos.x - left_limit;
			
			var x_pos = x_pos_base + (current_index * gap_each_toggle);
			
			return x_pos;
		}
		
		public void ClosePanel()
		{
			Debug.LogError("ClosePanel()");
			this.gameObject.SetActive(false);
		}
		
		void Update()
		{
			if (skill_img_list_.Count > 0)
			{
				var near_dist = 1000f;
				// If every distance is 1000 or more, index 0 stays selected.
				var near_index = 0;
					
				for (int i = 0; i < skill_img_list_.Count; i++)
				{
					// Dividing by the root's x scale expresses the distance in the root's local
					// units instead of world units.
					var dist = Mathf.Abs(slider_toggle_prefab_.transform.position.x - skill_img_list_[i].gameObject.transform.position.x) / this.gameObject.transform.root.localScale.x;
					if (dist < near_dist)
					{
						near_index = i;
						near_dist = dist;
					}
				}
					
				// The toggle is only written when it is off, so the log and the switch happen once
				// each time the nearest icon changes.
				if (!skill_slider_toggle_list_[near_index].value)
				{	
					Debug.Log( "Near: " + near_index );		
					skill_slider_toggle_list_[near_index].value = true;					
				}
			}
		}
	}
}
