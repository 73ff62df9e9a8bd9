/*
 * Additively loads the GameUI_YM scene at once, then loads the scene named by the static
 * gameSceneName asynchronously, and starts resource preloading once that load finishes.
 */
using UnityEngine;

using System.Collections;

public class GameLoad : MonoBehaviour
{
	public static string gameSceneName;

	IEnumerator Start()
	{
		Application.LoadLevelAdditive("GameUI_YM");
		
		AsyncOperation asyncRes = Application.LoadLevelAdditiveAsync(gameSceneName);
		yield return asyncRes;
		GameResourcePreloading.Load();
	}
}
