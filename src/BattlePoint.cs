/*
 * Parses a text table into three static tables: battle point thresholds with icons per level, and
 * increase and decrease grids keyed by own level and enemy level. LoadBattlePointInfo must run
 * before any getter, because the getters index these collections directly. Level numbers are read
 * from each row's first token after dropping its first two characters.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattlePoint
{
	static List<BattlePointLevelData> battlePointLevelList = new List<BattlePointLevelData>();
	static Dictionary<int, Dictionary<int, int>> battlePointIncreaseDic = new Dictionary<int, Dictionary<int, int>>();
	static Dictionary<int, Dictionary<int, int>> battlePointDecreaseDic = new Dictionary<int, Dictionary<int, int>>();
	
	public static void LoadBattlePointInfo(string data)
	{
		data = data.Replace("\t", " ");
		string[] dataList = data.Split(new char[]{'\n', '\r'}, System.StringSplitOptions.RemoveEmptyEntries);
		List<List<string>> dataLists = new List<List<string>>();
		
		// Fully empty lines are already removed by the split, so only lines of spaces or tabs
		// reach this counter, and three of them in a row start the next section.
		int newLineCount = 0;
		int dataListNumber = 0;
		for (int i = 0; i < dataList.Length; ++i)
		{
			string strTrimed = dataList[i].Trim();
			if (string.IsNullOrEmpty(strTrimed))
			{
				newLineCount++;
				if (newLineCount > 2)
				{
					dataListNumber++;
					newLineCount = 0;
				}
			}
			else
			{
				newLineCount = 0;
				if(dataLists.Count <= dataListNumber)
					dataLists.Add(new List<string>());
				dataLists[dataListNumber].Add(strTrimed);
			}
		}
		
		battlePointLevelList.Clear();

		// Each first-section row is a level token, a battle point threshold and an icon name.
		for (int i = 0; i < dataLists[0].Count; ++i)
		{
			string[] data1 = dataLists[0][i].Split(new char[]{' '});
			int level = int.Parse(data1[0].Substring(2));
			int battlePoint = int.Parse(data1[1]);
			string icon = data1[2];
			battlePointLevelList.Add(new BattlePointLevelData(){level = level, battlePoint = battlePoint, icon = icon});
		}

		// Sorting lets GetBattlePointLevel use index level - 1, which holds only if levels run
		// from 1 without gaps.
		battlePointLevelList.Sort((BattlePointLevelData bp1, BattlePointLevelData bp2) => {
			return bp1.level - bp2.level;
		});
		
		battlePointIncreaseDic.Clear();

		// Starting at 1 skips the section's first row; the column position j becomes the enemy
		// level key.
		for (int i = 1; i < dataLists[1].Count; ++i)
		{
			string[] data2 = dataLists[1][i].Split(new char[]{' '});

			int myLevel = int.Parse(data2[0].Substring(2));
			Dictionary<int, int> dic = new Dictionary<int, int>();
			battlePointIncreaseDic.Add(myLevel, dic);
			
			for (int j = 1; j < data2.Length; ++j)
			{
				dic.Add(j, int.Parse(data2[j]));
			}
		}	
		
		battlePointDecreaseDic.Clear();

		for (int i = 1; i < dataLists[2].Count; ++i)
		{
			string[] data3 = dataLists[2][i].Split(new char[]{' '});
			
			int myLevel = int.Parse(data3[0].Substring(2));
			Dictionary<int, int> dic = new Dictionary<int, int>();
			battlePointDecreaseDic.Add(myLevel, dic);
			
			for (int j = 1; j < data3.Length; ++j)
			{
				dic.Add(j, int.Parse(data3[j]));
			}
		}	
	}
	
	public static BattlePointLevelData GetBattlePointLevel(int level)
	{
		return battlePointLevelList[level - 1];
	}
	
	public static BattlePointLevelData GetNextBattlePointLevel(int level)
	{
		// Past the last level this returns the last entry; otherwise index level holds level + 1.
		return level >= battlePointLevelList.Count ? battlePointLevelList[battlePointLevelList.Count - 1] : battlePointLevelList[level];
	}
	
	public static BattlePointLevelData GetCurrentLevelByBP(int bp)
	{
		bp = Mathf.Max(0, bp);
		BattlePointLevelData currentData = battlePointLevelList[0];
		try
		{
			// With thresholds 0, 100 and 200, bp 150 first finds level 3, so level 2 is returned;
			// any exception leaves the first level.
			BattlePointLevelData bpl = battlePointLevelList.Find( (BattlePointLevelData battleInfo) => { return battleInfo.battlePoint > bp; } );
			if (bpl == null)
			{
				currentData = battlePointLevelList[battlePointLevelList.Count - 1];
			}
			else if ((object)bpl != (object)currentData)
			{
				currentData = battlePointLevelList[bpl.level - 2];
			}
		}
		catch(System.Exception)
		{
		}
		return currentData;
	}
	
	public static int GetIncrease(int myLevel, int enemyLevel)
	{
		// A missing level in either dictionary throws KeyNotFoundException.
		return battlePointIncreaseDic[myLevel][enemyLevel];
	}
	
	public static int GetDecrease(int myLevel, int enemyLevel)
	{
		return battlePointDecreaseDic[myLevel][enemyLevel];
	}	
}
