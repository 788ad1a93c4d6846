/*
 * A subclass of TaskObject that adds nothing and inherits all of its behaviour.
 */
using UnityEngine;

public class TestTaskObj : TaskObject
{

}
