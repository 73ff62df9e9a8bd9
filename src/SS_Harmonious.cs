/*
 * Builds one shared instance on first access and loads the word list only then.
 * GetHarmoniousSentence searches the unchanged input for each word and masks matches in a
 * StringBuilder copy, so the output keeps the input's length.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Chat word filter: each listed word found in a sentence, in any letter case, is replaced by as
/// many '*'. The words come from Resources/Config/ChatFilter, one per line.
/// </summary>
public class SS_Harmonious
{
    private static SS_Harmonious s_Instance = null;

    private List<string> m_Words = new List<string>();

    public static SS_Harmonious Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new SS_Harmonious();
                // Without the asset the list stays empty and sentences come back unchanged.
                TextAsset ta = Resources.Load("Config/ChatFilter", typeof(TextAsset)) as TextAsset;
                if (ta != null)
                {
                    foreach (string line in ta.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (line.Trim().Length > 0)
                        {
                            // Trimmed lines are never empty, so each search below advances.
                            s_Instance.m_Words.Add(line.Trim());
                        }
                    }
                }
            }
            return s_Instance;
        }
    }

    public string GetHarmoniousSentence(string sentence)
    {
        StringBuilder sb = new StringBuilder(sentence);
        foreach (string word in m_Words)
        {
            // Searching the input rather than sb still finds a word that overlaps one already
            // masked.
            int index = sentence.IndexOf(word, StringComparison.OrdinalIgnoreCase);
            while (index >= 0)
            {
                for (int i = 0; i < word.Length; ++i)
                {
                    sb[index + i] = '*';
                }
                // Searching resumes after the match, so "aa" in "aaa" masks only the first two
                // letters.
                index = sentence.IndexOf(word, index + word.Length, StringComparison.OrdinalIgnoreCase);
            }
        }
        return sb.ToString();
    }
}
