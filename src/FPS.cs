/*
 * Shows a frame rate on the attached TUILabel, averaged over the last 32 frame times kept in a
 * ring buffer.
 */
using UnityEngine;

public class FPS : MonoBehaviour {
	const int frameMaxCount = 32;
	TUILabel m_Text;
	float m_FrameCount;
	float m_FrameTime;
	float[]frameTimes = new float[frameMaxCount];
	int m_Index = 0;


	public void Awake() {
		m_FrameCount = 0;
		m_FrameTime = 0;
		frameTimes = new float[frameMaxCount];
		m_Text = gameObject.GetComponent<TUILabel>();
	}


	public void Update() {
		m_FrameCount++;
		m_FrameTime += Time.deltaTime;
		// m_Index wraps to 0 after slot 31, so each new delta overwrites the oldest one.
		frameTimes[m_Index] = Time.deltaTime;
		m_Index++;
		if(m_Index >= frameTimes.Length ) {
			m_Index = 0;
		}
		if (m_Text != null) {
			float totalTime = 0;
			for(int t = 0; t < frameTimes.Length; t++) {
				totalTime += frameTimes[t];
			}
	           // The rate is the slot count over the summed time, so 32 frames totalling 0.64 s
	           // read FPS 50.00.
	           m_Text.Text = "FPS " + string.Format("{0:N2}", frameTimes.Length / totalTime);
		}
	}
}
