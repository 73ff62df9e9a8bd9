// Stand-in for NGUI's buttons, toggles and event components: they handle the OnClick / OnPress / OnSelect messages sent to their object.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	bool mEnabled = true;

	// Disabling a button also disables its collider, so nothing on the object takes clicks (see NGUITools.IsClickable).
	public bool isEnabled
	{
		get { return enabled && mEnabled; }
		set
		{
			mEnabled = value;
			NGUITools.SetColliders(gameObject, value);
		}
	}

	void OnClick()
	{
		if (current != null || !NGUITools.IsClickable(gameObject)) return;
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = null;
		}
	}
}

// Shows normalSprite / pressedSprite / disabledSprite on the target sprite as the button is pressed or disabled (hoverSprite is kept: the host has no hover).
public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite = "";
	public string hoverSprite = "";
	public string pressedSprite = "";
	public string disabledSprite = "";
	public bool pixelSnap;
	bool mEnabled = true;

	public bool isEnabled
	{
		get { return mEnabled; }
		set
		{
			if (mEnabled == value) return;
			mEnabled = value;
			NGUITools.SetColliders(gameObject, value);
			UpdateImage();
		}
	}

	void OnEnable()
	{
		if (target == null) target = GetComponentInChildren<UISprite>();
		UpdateImage();
	}

	void UpdateImage() { SetSprite(mEnabled ? normalSprite : disabledSprite); }

	void OnPress(bool pressed)
	{
		if (!mEnabled) return;
		if (pressed) SetSprite(pressedSprite);
		else UpdateImage();
	}

	void SetSprite(string sprite)
	{
		if (target == null || string.IsNullOrEmpty(sprite)) return;
		target.spriteName = sprite;
		if (pixelSnap) target.MakePixelPerfect();
	}
}

// Sends functionName (with the clicked object as its argument) to the target when the trigger happens.
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }

	public GameObject target;
	public string functionName = "";
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if (trigger == Trigger.OnClick) Send();
	}

	void OnPress(bool isPressed)
	{
		if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName) || !NGUITools.IsClickable(gameObject)) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

// A check box; toggles of the same non-zero group keep at most one on (exactly one unless optionCanBeNone).
public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	// The starting state is applied as a change, so onChange runs once for it, as in NGUI.
	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick()
	{
		if (enabled && NGUITools.IsClickable(gameObject)) value = !value;
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			mIsActive = startsActive = state;
			if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mIsActive == state) return;
		if (group != 0 && state)
		{
			foreach (UIToggle t in list.ToArray())
				if (t != this && t.group == group) t.Set(false);
		}
		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		if (current == null)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = null;
			}
		}
	}
}

// Shows the activate objects and hides the deactivate objects while the toggle on the same object is on (and the reverse when off).
public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();
	public List<GameObject> deactivate = new List<GameObject>();

	void Awake() { Hook(); }
	void Start() { Hook(); }

	void Hook()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle);
	}

	public void Toggle()
	{
		if (!enabled) return;
		bool val = UIToggle.current != null ? UIToggle.current.value : GetComponent<UIToggle>().value;
		foreach (GameObject go in activate)
			if (go != null) NGUITools.SetActive(go, val);
		foreach (GameObject go in deactivate)
			if (go != null) NGUITools.SetActive(go, !val);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public VoidDelegate onSubmit;
	public BoolDelegate onPress;
	public BoolDelegate onSelect;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	void OnClick() { if (onClick != null && NGUITools.IsClickable(gameObject)) onClick(gameObject); }
	void OnSubmit() { if (onSubmit != null) onSubmit(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null && NGUITools.IsClickable(gameObject)) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
}

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onSelect = new List<EventDelegate>();
	public List<EventDelegate> onDeselect = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	void Run(List<EventDelegate> list)
	{
		if (current != null) return;
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = null;
		}
	}

	void OnClick() { if (NGUITools.IsClickable(gameObject)) Run(onClick); }
	void OnSelect(bool selected) { Run(selected ? onSelect : onDeselect); }
	void OnPress(bool pressed) { if (NGUITools.IsClickable(gameObject)) Run(pressed ? onPress : onRelease); }
}
