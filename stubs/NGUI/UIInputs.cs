// Stand-in for NGUI's value controls (UIProgressBar, UISlider, UIInput, UIPopupList): values are kept and their change / submit lists run;
// a slider takes drags.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;
			if (current == null && isActiveAndEnabled)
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
}

// A slider follows the pressed pointer along its length, left to right: a drag of DX pixels moves the value by DX over
// its width (its widget's, else NGUI's default of 100).
public class UISlider : UIProgressBar
{
	void OnDrag(Vector2 delta)
	{
		UIWidget[] widget = GetComponents<UIWidget>();
		value += delta.x / (widget.Length > 0 ? widget[0].width : 100);
	}
}

// A text field. The host types by setting value (runs onChange) and presses return with Submit() (runs onSubmit).
public class UIInput : MonoBehaviour
{
	public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public static UIInput current;

	public UILabel label;
	public string defaultText = "";
	public KeyboardType keyboardType = KeyboardType.Default;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	string mValue = "";
	bool mSelected;

	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			Run(onChange);
		}
	}

	public bool isSelected
	{
		get { return mSelected; }
		set
		{
			mSelected = value;
			UpdateLabel();
		}
	}

	void Start()
	{
		if (string.IsNullOrEmpty(defaultText) && label != null && string.IsNullOrEmpty(mValue)) defaultText = label.text;
		UpdateLabel();
	}

	void OnSelect(bool selected) { isSelected = selected; }

	public void Submit()
	{
		if (isActiveAndEnabled) Run(onSubmit);
	}

	void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) && !mSelected ? defaultText : mValue;
	}

	void Run(List<EventDelegate> list)
	{
		UIInput before = current;
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = before;
		}
	}
}

// A drop-down list; choosing an entry means setting value, which runs onChange.
public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (value == null) return;
			UIPopupList before = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = before;
			}
		}
	}
}
