/*
 * Static helpers for the TUI and UILabel/UISprite widgets. They pick a device type from the exact
 * screen size and load extra images only on some of those types. They also write text, sprites and
 * colours into widgets, show or hide groups of objects, and wire up buttons. Every method works
 * alone and shares no state, and most of them do nothing when handed a null widget.
 */
using UnityEngine;

/// <summary>
/// 一些杂项
/// </summary>
public class CommonModule_TUIMisc
{
	
	public enum Arrangement
	{
		Horizontal = 0,
		Vertical = 1,
	}
	
	public enum DeviceType
	{
		DT_None = 0,
		DT_Iphone4 = 1,
		DT_Iphone5 = 2,
		DT_Ipad2 = 3,
		DT_Ipad3 = 4,
	}
	
	/// <summary>
	/// 获取设备信息
	/// </summary>
	/// <returns>The device type.</returns>
	public static DeviceType GetDeviceType()
	{
		// Each case matches one exact pixel size in either orientation: 1136x640 and 640x1136 both
		// give DT_Iphone5. Any other size, including a resized window, gives DT_None.
		if ((Screen.width == 960 && Screen.height == 640) || (Screen.width == 640 && Screen.height == 960)) {
			return DeviceType.DT_Iphone4;		
		} else if ((Screen.width == 1136 && Screen.height == 640) || (Screen.width == 640 && Screen.height == 1136)) {
			return DeviceType.DT_Iphone5;	
		} else if ((Screen.width == 1024 && Screen.height == 768) || (Screen.width == 768 && Screen.height == 1024)) {
			return DeviceType.DT_Ipad2;	
		} else if ((Screen.width == 2048 && Screen.height == 1536) || (Screen.width == 1536 && Screen.height == 2048)) {
			return DeviceType.DT_Ipad3;	
		} else {
			return DeviceType.DT_None;		
		}
	}
	
	/// <summary>
	/// Only DT_Ipad2, DT_Ipad3 and DT_Iphone5 get the extra texture manager. On every other device
	/// type, DT_None included, the call does nothing.
	/// </summary>
	public static void LoadIpadIphone5Image(string materialPath, TextAsset textureXml, Transform parent)
	{
		DeviceType deviceType = GetDeviceType();
		if (deviceType == DeviceType.DT_Ipad2 || deviceType == DeviceType.DT_Ipad3 || deviceType == DeviceType.DT_Iphone5) {
			// A new child object is created on every call, so calling this twice under one parent
			// leaves two texture managers.
			GameObject go = new GameObject();
			go.name = "TUITexture_IpadIphone5";
			go.transform.parent = parent;
			TUITextureManager textureMgr = go.AddComponent<TUITextureManager>();
			textureMgr.autoLoadWhenAwake = true;
			textureMgr.m_materialPath = materialPath;
			textureMgr.textureXml = textureXml;
			// Initialize runs right away with the same XML instead of waiting for the component's
			// own startup.
			textureMgr.Initialize(textureXml);
		}
	}
	
	/// <summary>
	/// Uses the same device check as LoadIpadIphone5Image and parents a copy of the prefab under
	/// parent.
	/// </summary>
	public static void SetIpadIphone5Image(GameObject prefab, Transform parent)
	{
		DeviceType deviceType = GetDeviceType();
		if (deviceType == DeviceType.DT_Ipad2 || deviceType == DeviceType.DT_Ipad3 || deviceType == DeviceType.DT_Iphone5) {
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			go.name = "IpadIphone5Image";
			if (go != null) {
				go.transform.parent = parent;
			}
		}
	}
	
	/// <summary>
	/// 设置标签
	/// </summary>
	/// <param name="label">label.</param>
	/// <param name="text">Text.</param>
	public static void SetLabel(TUILabel label, string text)
	{
		if (label != null) {
			label.Text = text;
		}
	}
	
	public static void SetLabel(UILabel label, string text)
	{
		if (label != null) {
			label.text = text;
		}
	}

	public static void SetGameObjectLabel(GameObject go, string text)
	{
		if (go != null) {
			// When go has no TUILabel, SetLabel gets null and leaves everything as it was.
			TUILabel tUILabel = go.GetComponent<TUILabel>();
			SetLabel(tUILabel, text);
		}
	}

	public static void SetImage(TUIMeshSprite meshSprite, string image)
	{
		if (meshSprite != null) {
			meshSprite.texture = image;
			// NeedUpdate is raised so the sprite picks up the new texture name; setting texture
			// alone does not do that here.
			meshSprite.NeedUpdate = true;
		}
	}
	
	public static void SetImage(UISprite meshSprite, string image)
	{
		if (meshSprite != null) {
			meshSprite.spriteName = image;
			// MakePixelPerfect sizes the widget to the new sprite's pixel size, so a caller's
			// earlier resize is lost.
			meshSprite.MakePixelPerfect();
		}
	}

	public static void SetImageColor(TUIMeshSprite meshSprite, Color color)
	{
		if (meshSprite != null) {
			meshSprite.color = color;
			meshSprite.NeedUpdate = true;
		}
	}
	
	public static void SetImageColor(UISprite meshSprite, Color color)
	{
		if (meshSprite != null) {
			meshSprite.color = color;
		}
	}
	
	public static void SetGameOjbectImage(GameObject go, string image)
	{
		if (go != null) {
			TUIMeshSprite tUIMeshSprite = go.GetComponent<TUIMeshSprite>();
			SetImage(tUIMeshSprite, image);
		}
	}
	
	/// <summary>
	/// Moves the sprite along one axis by (percent - 1) times that axis's size, measured from the
	/// given world position. With percent 0.25 and size.x 200 the x shift is -150, at percent 1
	/// there is no shift, and at 0 the sprite moves back by its full size. position is a struct
	/// copy, so the caller's vector is unchanged.
	/// </summary>
	public static void SetClipImage(TUIMeshSprite sprite, CommonModule_TUIMisc.Arrangement arrangement, float percent, Vector2 size, Vector3 position)
	{
		if (sprite != null) {
			if (arrangement == Arrangement.Horizontal) {
				position.x  += (percent - 1) * size.x;
			} else {
				position.y += (percent - 1) * size.y;
			}
			sprite.transform.position = position;
			sprite.NeedUpdate = true;
		}
	}
	
	public static void ShowGameObjectRecursively(GameObject go, bool show)
	{
		if (go != null) {
			Utils.ObjectSetActiveRecursively(go, show);
		}
	}
	
	/// <summary>
	/// The first count entries get show and the rest are always hidden. With five objects, count 2
	/// and show true, entries 0 and 1 are shown and 2 to 4 are hidden. A count below zero or above
	/// the array length returns without touching anything.
	/// </summary>
	public static void ShowGameObjectGroupRecursively(GameObject[] go, int count, bool show)
	{
		if (count < 0 || count > go.Length) {
			return;
		}
		
		for (int index = 0; index < go.Length; ++index) {
			if (index < count) {
				ShowGameObjectRecursively(go[index], show);
			} else {
				ShowGameObjectRecursively(go[index], false);
			}
		}	
	}
	
	//设置技能选择按钮的选中状态
	public static void ResetButtonSelectState(GameObject ob, TUIButtonSelect selectedBtn, bool show = false)
	{
		if(ob!= null)
		{
			// By default GetComponentsInChildren searches ob itself and its active children only,
			// so buttons on inactive objects keep their state.
			TUIButtonSelect[] components=ob.GetComponentsInChildren<TUIButtonSelect>();
			
			for(int i=0; i< components.Length;i++)
			{
				//全部不选中
				if(show == true)
				{
					components[i].SetSelected(false);
				}
				else
				{
					if(components[i] == selectedBtn)
					{
						components[i].SetSelected(true);
					}
					else
					{
						// Only buttons that are currently selected get cleared, which avoids a
						// SetSelected call on buttons that are already off.
						if(components[i].IsSelected())
						{
							//置为不选中
							components[i].SetSelected(false);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Replaces only the x or y of the local position and keeps the other two components.
	/// SetPosition below does the same in world space.
	/// </summary>
	public static void SetLocalPosition(GameObject go, float current, Arrangement arrangement) {
		if (go != null) {
			if (arrangement == Arrangement.Horizontal) {
				go.transform.localPosition = new Vector3(current, go.transform.localPosition.y, go.transform.localPosition.z);
			} else if (arrangement == Arrangement.Vertical) {
				go.transform.localPosition = new Vector3(go.transform.localPosition.x, current, go.transform.localPosition.z);
			}
		}
	}
	
	public static void SetPosition(GameObject go, float current, Arrangement arrangement) {
		if (go != null) {
			if (arrangement == Arrangement.Horizontal) {
				go.transform.position = new Vector3(current, go.transform.position.y, go.transform.position.z);
			} else if (arrangement == Arrangement.Vertical) {
				go.transform.position = new Vector3(go.transform.position.x, current, go.transform.position.z);
			}
		}
	}
	
	public static void ShowBlock(GameObject go, bool show)
	{
		TUIBlock tui_block = go.GetComponentInChildren<TUIBlock>();
		
		if( tui_block != null )
			tui_block.m_bEnable = show;
	}
	
	/// <summary>
	/// 获取模块
	/// </summary>
	/// <returns>The module.</returns>
	/// <param name="go">Go.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetModule<T>(GameObject go) where T: MonoBehaviour
	{
		// Returns null when go is null and also when go has no component of type T.
		if (go != null) {
			T module = go.GetComponent<T>();
		 	return module ;
		}
		return null;
	}
	
	/// <summary>
	/// 创建模块
	/// </summary>
	/// <param name="prefabPath">Prefab path.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T Create<T>(string prefabPath) where T : MonoBehaviour
	{
		// The prefab is loaded from a Resources path and cloned. The clone stays in the scene even
		// when it has no T and null is returned.
		GameObject ownergo = GameObject.Instantiate(Resources.Load(prefabPath)) as GameObject;
		T module	=	CommonModule_TUIMisc.GetModule<T>(ownergo);
		return module;
	}
	
	public static T Create<T>(GameObject go) where T : MonoBehaviour
	{
		GameObject ownergo = GameObject.Instantiate(go) as GameObject;
		T module	=	CommonModule_TUIMisc.GetModule<T>(ownergo);
		return module;
	}
	
	/// <summary>
	/// Fills in the control's invoke settings (the flag, target object, component name, function
	/// name and optional data) in one call.
	/// </summary>
	public static void AddInvokeEvent(TUIControl control, GameObject go, string name, string functionName, object data = null)
	{
		control.invokeOnEvent = true;
		control.invokeObject = go;
		control.componentName = name;
		control.invokeFunctionName = functionName;
		control.data = data;
	}

	public static void AddButtonInvokeEvent(GameObject button, GameObject go, string functionName) {
		if (null != button) {
			UIButtonMessage buttonMessage = button.GetComponent<UIButtonMessage>();
			// An existing UIButtonMessage is reused, so repeated calls retarget one component
			// instead of adding more.
			if (null == buttonMessage) {
				buttonMessage = button.AddComponent<UIButtonMessage>();
			}
			buttonMessage.target = go;
			buttonMessage.functionName = functionName;
		}
	}
	
	public static void SetButtonLabel(TUIButtonClick button, string text)
	{
		if (button != null) {
            // The same text goes to both the normal and the pressed label, so the button reads the
            // same in both states.
            SetLabel(((TUIButton)button).m_NormalLabelObj.GetComponent<TUILabel>(), text);
            SetLabel(((TUIButton)button).m_PressLabelObj.GetComponent<TUILabel>(), text);
		}
	}
	
	public static void SetSpriteAlpha(TUIMeshSprite sprite, float alpha)
	{
		Color color = sprite.color;
		color.a = alpha;
		sprite.color = color;
	}
	
	public static void SetButtonImage(TUIButtonClick button, string image1, string image2)
	{
		if (button != null) {
            // image1 is the normal look and image2 the pressed look.
            SetImage(((TUIButton)button).m_NormalObj.GetComponent<TUIMeshSprite>(), image1);
            SetImage(((TUIButton)button).m_PressObj.GetComponent<TUIMeshSprite>(), image2);
		}
	}
	
	public static void SetButtonImage(UIImageButton button, string image1, string image2)
	{
		if (button != null) {
			// The hover state reuses the normal image.
			button.normalSprite = image1;
			button.hoverSprite = image1;
			button.pressedSprite = image2;
			// The target sprite is set at once so the new normal image shows without waiting for a
			// state change.
			button.target.spriteName = image1;
		}
	}

	public static void SetLabelImage(TUIButtonClick button, string image1, string image2)
	{
		if (button != null) {
            // The sprites are searched for under the label objects, including their children,
            // rather than on the label objects alone.
            SetImage(((TUIButton)button).m_NormalLabelObj.GetComponentInChildren<TUIMeshSprite>(), image1);
            SetImage(((TUIButton)button).m_PressLabelObj.GetComponentInChildren<TUIMeshSprite>(), image2);
		}
	}
}
