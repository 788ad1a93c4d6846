/*
 * Adds nothing to TaskObject; a concrete task with only the base behaviour.
 */
using UnityEngine;

public class TestTask : TaskObject
{
	public TestTask()
	{

	}

}
