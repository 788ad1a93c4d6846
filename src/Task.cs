/*
 * Declares Task as a HighlightableObject subclass that adds no members.
 */
using UnityEngine;

public class Task : HighlightableObject
{
	
}
