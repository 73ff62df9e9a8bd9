/*
 * Holds UI state that lasts across scenes in a lazily created singleton. Scene names are kept last
 * in, first out, and achievement data first in, first out. Sound and music start on, and there are
 * three gun name slots. Reading from an empty stack or queue gives a default value instead of
 * throwing.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using static GameClient;

public class UISaveData{
    private static UISaveData m_sInstance;

    private Stack<string> m_lastSceneName = new Stack<string>();
    private Queue<Hola_UIDataCenter.AchievementData> m_achievementName = new Queue<Hola_UIDataCenter.AchievementData>();

    bool m_bIsSoundOn = true;
    bool m_bIsMusicOn = true;

    int m_iCurrentGunIndex;

    string m_medalName = string.Empty;
    string m_equipmentName = string.Empty;
    string m_skillName = string.Empty;
    string[] m_gunName = new string[3];

    public static UISaveData Instance()
    {
        // The instance is built on first use, and every later call returns that same object.
        if (m_sInstance == null)
        {
            m_sInstance = new UISaveData();
            m_sInstance.Initialize();
        }
        return m_sInstance;
    }

    void Initialize()
    {
    }

    //page functions
    public void PushScene(string scene)
    {
        m_lastSceneName.Push(scene);
    }

    /// <summary>
    /// Returns the most recently pushed scene, or an empty string when none is left.
    /// </summary>
    public string PopScene()
    {
        if (m_lastSceneName.Count > 0)
            return m_lastSceneName.Pop();

        return string.Empty;
    }

    public void ClearScene()
    {
        m_lastSceneName.Clear();
    }

    //Achievement functions
    public void AddAchievement(Hola_UIDataCenter.AchievementData data)
    {
        m_achievementName.Enqueue(data);
    }

    /// <summary>
    /// Removes and returns the oldest queued achievement, or returns null when the queue is empty.
    /// </summary>
    public Hola_UIDataCenter.AchievementData DeleteAchievement()
    {
        if (m_achievementName.Count > 0)
            return m_achievementName.Dequeue();        
        return null;
    }

    /// <summary>
    /// Looks at the oldest achievement without removing it.
    /// </summary>
    public Hola_UIDataCenter.AchievementData GetFirstAchievement()
    {
        if (m_achievementName.Count > 0)
            return m_achievementName.Peek();
        return null;
    }

    public int AchievementCount()
    {
        return m_achievementName.Count;
    }
    //end

    public bool IsSoundOn { set { m_bIsSoundOn = value; } get { return m_bIsSoundOn; } }
    public bool IsMusicOn { set { m_bIsMusicOn = value; } get { return m_bIsMusicOn; } }

    public int CurrentGunIndex { set { m_iCurrentGunIndex = value; } get { return m_iCurrentGunIndex; } }

    //  special card use
    public string MedalName { set { m_medalName = value; } get { return m_medalName; } }
    public string EquipmentName { set { m_equipmentName = value; } get { return m_equipmentName; } }
    public string SkillName { set { m_skillName = value; } get { return m_skillName; } }

    public string GetGunName(int index) 
    {
        // Valid slots are 0 to 2. Outside that range an empty string is returned, while a slot
        // that was never set returns null.
        if (index < 0 || index >= 3)
            return string.Empty;

        return m_gunName[index]; 
    }

    public void SetGunName(int index, string name) 
    {
        // An index outside 0 to 2 is ignored.
        if (index < 0 || index >= 3)
            return;

        m_gunName[index] = name; 
    }
}
