/// <summary>
/// TUI event codes as the TUI screens compare them: press and release (click).
/// </summary>
public class BrariVex_InputDefine
{
    public const int CoMInputEvent_OnClick = (int)TUIEventType.ClickDown;
    public const int CoMInputEvent_OnClickUp = (int)TUIEventType.ClickUp;
}
