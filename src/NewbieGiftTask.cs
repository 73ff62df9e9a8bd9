/*
 * Shows one quest toast: the description, a completion tick, the reward icon, and progress as a
 * clamped bar and a current/required label; 12 of 10 gives a full bar and "12/10".
 */
using UnityEngine;

public class NewbieGiftTask : MonoBehaviour
{
    public UILabel desc;
    public UILabel progressLabel;
    public UIToggle toggle;
    public UISprite icon;
    public UIProgressBar progress;

    public void Set(string desc, int require, long current, string icon, bool isCompleted)
    {
        this.desc.text = desc;
        this.toggle.value = isCompleted;
        this.icon.spriteName = icon;
        this.progress.value = Mathf.Clamp01((current * 1f) / require);
        this.progressLabel.text = string.Format("{0}/{1}", current, require);
    }
}
