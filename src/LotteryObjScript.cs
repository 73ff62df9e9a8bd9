using UnityEngine;

using static BrariVex.DataConfig.LotteryCfg;

/// <summary>
/// Holds one lottery item's type, category and display sprites.
/// </summary>
public class LotteryObjScript : MonoBehaviour {
	
	public LotteryItemType LotteryType;
	public Category LotteryCategory;
	
	public TUIMeshSprite Image;
    public TUIMeshSprite ImageBackground;
    public TUIMeshSprite ShineGold;
    public TUIMeshSprite ShineSilver;
}
