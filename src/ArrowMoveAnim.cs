/*
 * Moves the object back and forth between two world positions with iTween, each leg lasting time
 * seconds with a cubic ease in and out. Start begins the first leg. Each leg's oncomplete
 * callback, sent by name to this object, starts the other leg, so the loop never stops on its own.
 */
using UnityEngine;

public class ArrowMoveAnim : MonoBehaviour 
{
    public Vector3 mMovePos1;
    public Vector3 mMovePos2;
    public float time = 0.5f;
    void Start () 
    {
        StartStage1();
    }
	
    // Update is called once per frame
    void Update () 
    {

    }

    void StartStage1()
    {
        // isLocal false makes mMovePos1 a world-space target. The oncomplete string must match
        // EndStage1 exactly, because iTween finds the method by name.
        iTween.MoveTo( gameObject, iTween.Hash( "position", mMovePos1, 
                                                "time", time, 
                                                "isLocal", false, 
                                                "easetype", iTween.EaseType.easeInOutCubic,
                                                "oncomplete", "EndStage1",
                                                "oncompletetarget", this.gameObject) );
    }

    void EndStage1()
    {
        StartStage2();
    }
    void StartStage2()
    {
        iTween.MoveTo( gameObject, iTween.Hash( "position", mMovePos2, 
                                                 "time", time, 
                                                 "isLocal", false, 
                                                 "easetype", iTween.EaseType.easeInOutCubic,
                                                 "oncomplete", "EndStage2",
                                                 "oncompletetarget", this.gameObject) );
    }

    void EndStage2()
    {
        StartStage1();
    }
}
