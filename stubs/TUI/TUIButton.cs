// Stand-in for the in-house TUI toolkit's buttons: pressed/selected/disabled state shown through the normal/press/disable objects, and the touch events they post.
using System;
using UnityEngine;

public class TUIButton : TUIControlImpl
{
	public enum EVENT
	{
		EV_Selected = 1,
		EV_Click = 3,
	}

	public GameObject m_NormalObj;
	public GameObject m_PressObj;
	public GameObject m_DisableObj;
	public GameObject m_NormalLabelObj;
	public GameObject m_PressLabelObj;

	public bool m_bPressed;
	public bool m_bDisable;
	public int m_iFingerId = -1;

	protected virtual bool ShowPressed()
	{
		return m_bPressed;
	}

	// Shows only the object (and label) of the current state; a missing press/disable object falls back to the normal one.
	public virtual void Show()
	{
		bool disable = m_bDisable && m_DisableObj != null;
		GameObject shown = disable ? m_DisableObj : (ShowPressed() && m_PressObj != null ? m_PressObj : m_NormalObj);
		GameObject label = !disable && ShowPressed() && m_PressLabelObj != null ? m_PressLabelObj : m_NormalLabelObj;
		Hide(m_NormalObj, shown);
		Hide(m_PressObj, shown);
		Hide(m_DisableObj, shown);
		Hide(m_NormalLabelObj, label);
		Hide(m_PressLabelObj, label);
		if (shown != null && !shown.activeSelf)
			shown.SetActive(true);
		if (label != null && !label.activeSelf)
			label.SetActive(true);
	}

	static void Hide(GameObject go, GameObject keep)
	{
		if (go != null && go != keep && go.activeSelf)
			go.SetActive(false);
	}

	public virtual void Reset()
	{
		m_bPressed = false;
		m_iFingerId = -1;
		Show();
	}

	public void Disable(bool disable)
	{
		m_bDisable = disable;
		if (disable)
		{
			m_bPressed = false;
			m_iFingerId = -1;
		}
		Show();
	}

	// Showing a whole button turns on every child; the look follows the state again each frame.
	void LateUpdate()
	{
		Show();
	}
}

public class TUIButtonClick : TUIButton
{
	public const int CommandDown = 1;
	public const int CommandUp = 2;
	public const int CommandClick = 3;

	public bool m_bActive = true;
	public string m_clickAudio;

	public void SetClickAudio(string audioName)
	{
		m_clickAudio = audioName;
	}

	public void Activate(bool active)
	{
		m_bActive = active;
		if (!active)
			Reset();
	}

	// Down inside posts CommandDown; release inside posts CommandClick (with the click sound), outside CommandUp.
	public override bool HandleInput(TUIInput input)
	{
		if (m_bDisable || !m_bActive)
			return false;
		switch (input.inputType)
		{
		case TUIInputType.Down:
			if (m_iFingerId != -1 || !PtInControl(input.position))
				return false;
			m_iFingerId = input.fingerId;
			m_bPressed = true;
			Show();
			PostEvent(this, CommandDown, 0f, 0f, data);
			return true;
		case TUIInputType.Move:
		case TUIInputType.Stationary:
			if (input.fingerId != m_iFingerId)
				return false;
			m_bPressed = PtInControl(input.position);
			Show();
			return true;
		case TUIInputType.Up:
			if (input.fingerId != m_iFingerId)
				return false;
			m_iFingerId = -1;
			m_bPressed = false;
			Show();
			if (PtInControl(input.position))
			{
				if (!string.IsNullOrEmpty(m_clickAudio))
				{
					TAudioController audio = GetComponent<TAudioController>();
					if (audio == null)
						audio = gameObject.AddComponent<TAudioController>();
					audio.PlayAudio(m_clickAudio);
				}
				PostEvent(this, CommandClick, 0f, 0f, data);
			}
			else
			{
				PostEvent(this, CommandUp, 0f, 0f, data);
			}
			return true;
		}
		return false;
	}
}

// A click button that only takes touches inside its clip object's TUIRect.
public class TUIButtonClickEx : TUIButtonClick
{
	public GameObject m_showClipObj;

	public override bool PtInControl(Vector2 point)
	{
		if (m_showClipObj != null)
		{
			TUIRect clip = m_showClipObj.GetComponent<TUIRect>();
			if (clip != null && !clip.Contains(point))
				return false;
		}
		return base.PtInControl(point);
	}

	public override bool HandleInput(TUIInput input)
	{
		return enabled && base.HandleInput(input);
	}
}

public class TUIButtonSelect : TUIButton
{
	public const int CommandSelect = 1;
	public const int CommandClick = 3;

	public bool m_bSelected;

	public bool IsSelected()
	{
		return m_bSelected;
	}

	public void SetSelected(bool selected)
	{
		m_bSelected = selected;
		Show();
	}

	protected override bool ShowPressed()
	{
		return m_bSelected || m_bPressed;
	}

	// Down inside selects and posts CommandSelect; release inside posts CommandClick.
	public override bool HandleInput(TUIInput input)
	{
		if (m_bDisable)
			return false;
		switch (input.inputType)
		{
		case TUIInputType.Down:
			if (m_iFingerId != -1 || !PtInControl(input.position))
				return false;
			m_iFingerId = input.fingerId;
			m_bPressed = true;
			SetSelected(true);
			PostEvent(this, CommandSelect, 0f, 0f, data);
			return true;
		case TUIInputType.Move:
		case TUIInputType.Stationary:
			return input.fingerId == m_iFingerId;
		case TUIInputType.Up:
			if (input.fingerId != m_iFingerId)
				return false;
			m_iFingerId = -1;
			m_bPressed = false;
			Show();
			if (PtInControl(input.position))
				PostEvent(this, CommandClick, 0f, 0f, data);
			return true;
		}
		return false;
	}
}

// Swallows every touch inside it while m_bEnable is set, so controls under a pop panel get none.
public class TUIBlock : TUIControlImpl
{
	public bool m_bEnable = true;

	public override bool HandleInput(TUIInput input)
	{
		return m_bEnable && PtInControl(input.position);
	}
}
