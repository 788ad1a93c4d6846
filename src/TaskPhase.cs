/*
 * Task phases; Progressbar places PreBlast tasks in the first half of the bar.
 */
using UnityEngine;

public enum TaskPhase
{
    PreBlast,
    PostBlast,
    Explosion,
    Completed,
    Digging
}
