using BrariVex;
using UnityEngine;

/// <summary>
/// Picks the play mode of a new guild challenge and the rule its score is counted by; each mode
/// has its own rules. GuildTaskUI reads CurPlayMode and CurTaskRule when the challenge is sent.
/// </summary>
public class CreateChallengePanel : MonoBehaviour
{
    private static readonly GamePlayMode[] PlayModes = { GamePlayMode.DeathMatch_Team, GamePlayMode.DeathMatch_Team_ShaLu, GamePlayMode.DeathMatch_Team_KOH, GamePlayMode.DeathMatch_Team_BOMB };
    private static readonly Guild.TaskRule[][] Rules =
    {
        new[] { Guild.TaskRule.RuleType_Glory, Guild.TaskRule.RuleType_KillCount },
        new[] { Guild.TaskRule.RuleType_KillCount, Guild.TaskRule.RuleType_Glory },
        new[] { Guild.TaskRule.RuleType_KOHScore, Guild.TaskRule.RuleType_Glory },
        new[] { Guild.TaskRule.RuleType_BombCount, Guild.TaskRule.RuleType_Glory },
    };

    public UILabel mPlayModeName;
    public UILabel mTaskRuleName;

    private int mModeIndex;
    private int mRuleIndex;

    public GamePlayMode CurPlayMode { get { return PlayModes[mModeIndex]; } }
    public Guild.TaskRule CurTaskRule { get { return Rules[mModeIndex][mRuleIndex]; } }

    public void Init()
    {
        mModeIndex = 0;
        mRuleIndex = 0;
        UpdateLabels();
    }

    public void OnClickNextPlayMode() { SetMode(mModeIndex + 1); }

    public void OnClickPrevPlayMode() { SetMode(mModeIndex - 1); }

    public void OnClickNextTaskRule()
    {
        mRuleIndex = (mRuleIndex + 1) % Rules[mModeIndex].Length;
        UpdateLabels();
    }

    public void OnClickCloseButton()
    {
        gameObject.SetActive(false);
    }

    // The list wraps at both ends; a new mode starts at its first rule.
    private void SetMode(int index)
    {
        mModeIndex = (index + PlayModes.Length) % PlayModes.Length;
        mRuleIndex = 0;
        UpdateLabels();
    }

    private void UpdateLabels()
    {
        DataConfig.PlayModeData mode = ConfigManager.Instance().GetDataConfig().GetPlayModeData((int)CurPlayMode);
        mPlayModeName.text = mode != null ? mode.m_Name : CurPlayMode.ToString();
        mTaskRuleName.text = Guild.GetTaskRuleTypeString(CurTaskRule);
    }
}
