/*
 * Counter task subclass that adds nothing to the behaviour of DailyTask_CounterBase.
 */
using UnityEngine;
using BrariVex;

public class DailyTask_Profession : DailyTask_CounterBase
{
	public DailyTask_Profession()
	{

	}
}
