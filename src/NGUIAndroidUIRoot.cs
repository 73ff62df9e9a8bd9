/*
 * On Awake, sets every UIRoot below this object, inactive ones included, to ConstrainedOnMobiles
 * and picks its manual height from the screen's long-to-short side ratio.
 */
using UnityEngine;

public class NGUIAndroidUIRoot : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		UIRoot[] uiRoots = GetComponentsInChildren<UIRoot>(true);
		bool isSetted = false;
		isSetted = true;
		if(isSetted)
		{
			foreach(UIRoot uiRoot in uiRoots)
			{
				uiRoot.scalingStyle = UIRoot.Scaling.ConstrainedOnMobiles;
				float width = Mathf.Max(Screen.width, Screen.height);
				float height = Mathf.Min(Screen.width, Screen.height);
				// For example, 1920x1080 gives 1.78, so height 640 fitted to height; 1024x768
				// gives 1.33, so 960*768/1024 = 720.
				if(width/height > 1.5f)
				{
					uiRoot.manualHeight = 640;
					uiRoot.fitWidth = false;
					uiRoot.fitHeight = true;
				}
				else
				{
					uiRoot.manualHeight = (int)(960f * height / width);
				}
				uiRoot.minimumHeight = 320;
				uiRoot.maximumHeight = 768;
			}
		}
	}
}
