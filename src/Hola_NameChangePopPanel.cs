using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// Pop-up where the player types a name (an NGUI input on the TUI panel). The hub binds m_okButton
/// and sends the name on when CheckName passes.
/// </summary>
public class Hola_NameChangePopPanel : CommonModule_PopPanel
{
    public const int NameMinLength = 3;
    public const int NameMaxLength = 12;

    public UIInput m_nameInput;
    public TUIButtonClick m_okButton;

    /// <summary>
    /// The input starts with the current name, so a change starts from it.
    /// </summary>
    public override void Open()
    {
        base.Open();
        m_nameInput.value = BrariVex.GameApp.GetInstance().GetGameData().NetPlayerName;
    }

    public override void Close()
    {
        m_nameInput.isSelected = false;
        base.Close();
    }

    // Selecting the input brings up the keyboard.
    public void OnClickInputButton()
    {
        m_nameInput.isSelected = true;
    }

    public string GetCurrentName()
    {
        return m_nameInput.value.Trim();
    }

    /// <summary>
    /// NameMinLength to NameMaxLength ASCII letters or digits, and no word of the chat filter.
    /// </summary>
    public bool CheckName()
    {
        string name = GetCurrentName();
        if (!Regex.IsMatch(name, "^[0-9a-zA-Z]{" + NameMinLength + "," + NameMaxLength + "}$"))
        {
            return false;
        }
        return SS_Harmonious.Instance.GetHarmoniousSentence(name) == name;
    }
}
