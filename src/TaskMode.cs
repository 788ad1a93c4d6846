/// <summary>
/// Tool modes; the cursor and the task buttons switch their look on these values.
/// </summary>
public enum TaskMode
{
    None,
    Move,
    Build,
    Dig,
    Repair,
    Scaling,
    Click,
    Create,
    ReplaceParent
}
