using UnityEngine;

public class PhageBug : MonoBehaviour
{
    // What specific bug type is associated with this prefab
    public int type;

    /// <summary>
    /// Set when sent; lets the collision handler skip the shroom the bug left from.
    /// </summary>
    public PhageShroom from;
    public PhageShroom to;
}
