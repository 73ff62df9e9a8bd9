using UnityEngine;
using BrariVex;

/// <summary>
/// HUD mark of the bomb mode buff: shown while the local player carries the bomb.
/// </summary>
public class BombBuff : MonoBehaviour
{
	public UISprite m_buffIcon;

	void Update()
	{
		GameScene scene = GameApp.GetInstance().GetGameScene();
		Player player = scene != null ? scene.GetPlayer() : null;
		bool show = player != null && player.carriedBomb;
		if (m_buffIcon.gameObject.activeSelf != show)
		{
			m_buffIcon.gameObject.SetActive(show);
		}
	}
}
