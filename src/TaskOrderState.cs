/*
 * Three ordering states for tasks, referred to by value elsewhere.
 */
using UnityEngine;

public enum TaskOrderState
{
    roadTask,
    pitTask,
    pitBottomTask
}
