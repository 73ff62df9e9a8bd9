using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list row that reports to its list, with its own index and id: a change of its toggle, or a
/// click on the row or its button (reported as selected).
/// </summary>
public class ListItem_ButtonAndToggle : MonoBehaviour
{
    public UIImageButton mButton;
    public UIToggle mToggle;

    public int mIndex;
    public string mId = string.Empty;

    private ListItemCallbackBridge.Callback_Toggle mCallback;

    public void SetCallback(int index, string id, ListItemCallbackBridge.Callback_Toggle callback)
    {
        mIndex = index;
        mId = id;
        mCallback = callback;
        if (mToggle != null)
        {
            mToggle.onChange = new List<EventDelegate> { new EventDelegate(OnToggleChanged) };
        }
        // A button on the row's own object already reaches OnClick.
        if (mButton != null && mButton.gameObject != gameObject)
        {
            UIEventListener.Get(mButton.gameObject).onClick = go => OnClick();
        }
    }

    public void OnToggleChanged()
    {
        if (mCallback != null)
        {
            mCallback(mToggle.value, mIndex, mId);
        }
    }

    public void OnClick()
    {
        if (mCallback != null)
        {
            mCallback(true, mIndex, mId);
        }
    }
}
