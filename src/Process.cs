using UnityEngine;

/// <summary>
/// What one build step added, so Undo can take it away again. Either field may be null.
/// </summary>
public class Process
{
    public GameObject AddedObject;
    public BaseJoint AddedJoint;
}
