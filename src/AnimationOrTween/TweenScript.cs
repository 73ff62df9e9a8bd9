namespace AnimationOrTween
{
	public enum Trigger
	{
		/// <summary>
		/// NGUI tween trigger events.
		/// </summary>
		OnClick,    // 点击时
		OnHover,    // 鼠标悬停时
		OnPress,    // 按下时
		OnHoverTrue,    // 鼠标悬停时
		OnHoverFalse,   // 鼠标离开时
		OnPressTrue,    // 按下时
		OnPressFalse,   // 松开时
		OnActivate, // 被激活时
		OnActivateTrue, // 被激活时
		OnActivateFalse,// 被停用时
		OnDoubleClick,  // 双击时
		OnSelect,       // 鼠标选择时
		OnSelectTrue,   // 鼠标选择时
		OnSelectFalse   // 鼠标选择结束
	}
	
	/// <summary>
	/// The sign gives the play direction, and zero toggles.
	/// </summary>
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
	public enum EnableCondition { DoNothing = 0, EnableThenPlay = 1, IgnoreDisabledState = 2 }
	/// <summary>
	/// The sign matches the direction after which the object is disabled.
	/// </summary>
	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }
}
