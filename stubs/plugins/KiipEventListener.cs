// Stand-in for the Kiip rewards SDK's listener: created once and logged, it receives no rewards.
using UnityEngine;

public class KiipEventListener
{
	static KiipEventListener s_instance;

	public static KiipEventListener Instance()
	{
		if (s_instance == null)
		{
			s_instance = new KiipEventListener();
			Debug.Log("KiipEventListener: started");
		}
		return s_instance;
	}
}
