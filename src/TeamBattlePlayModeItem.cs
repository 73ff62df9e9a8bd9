/*
 * Chooses the banner sprite for a team battle play mode. SetParam maps each known mode to a sprite
 * name, with the plain and ShaLu team deathmatch modes sharing one image, and puts the result on
 * mSprite.
 */
using UnityEngine;
using static GameClient;
using BrariVex;

public class TeamBattlePlayModeItem : MonoBehaviour {

    public UISprite mSprite = null;
    private GamePlayMode mPlayMode = GamePlayMode.DeathMatch_Team;

    public void SetParam(GamePlayMode playMode){
        string imageName = string.Empty;
        switch (playMode)
        {
            case GamePlayMode.DeathMatch_Team:
                imageName = "4V4-1";
                break;
            case GamePlayMode.DeathMatch_Team_ShaLu:
                imageName = "4V4-1";
                break;
            case GamePlayMode.DeathMatch_Team_DouNiu:
                imageName = "1V1-1";
                break;
            case GamePlayMode.DeathMatch_Team_KOH:
                imageName = "king-1";
                break;
            case GamePlayMode.DeathMatch_Team_BOMB:
                imageName = "zhadan";
                break;
            // Any mode not listed clears the sprite name, so the widget shows no image.
            default:
                imageName = string.Empty;
                break;
        }

        mSprite.spriteName = imageName;
    }
}
