using UnityEngine;

//黑店模式
public class BOMBMode : MonoBehaviour {
    //胜利分数上限
    public const int VICTORY_SCORE = 3;
    /// <summary>
    /// Team bomb scores are kept here as fields, but the Bomb class scores through GameSetup
    /// instead.
    /// </summary>
    private int blueScore;
    private int redScore;

    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	
	}

}
