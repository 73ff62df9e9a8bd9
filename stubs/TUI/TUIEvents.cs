// Stand-in for the in-house TUI toolkit's event codes: every control posts 1 on press (a select button: selected), 2 on move/drag/cancel, 3 on release inside (click).
using System;

public enum TUIInputType
{
	Down,
	Move,
	Stationary,
	Up,
}

public struct TUIInput
{
	public int fingerId;
	public TUIInputType inputType;
	public UnityEngine.Vector2 position;
}

public static class TUITouchEvent
{
	public enum Event
	{
		SELECT = 1,
		CLICK = 3,
	}

	public const int UIEVENT_TYPE_CLICK = 3;
	public const int UIEVENT_TYPE_DRAG = 2;
}

public enum TUIEventType
{
	ClickDown = 1,
	MOUSE_DOWN = 1,
	ClickUp = 3,
}

// Global on purpose: Halo_StartUI compares against EventType.EU_TUI_Button_OnClick.
public enum EventType
{
	EU_TUI_Button_OnClick = 3,
}

public delegate void VOID_FUNCTION_0PARAM();
