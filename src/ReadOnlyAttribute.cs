using UnityEngine;

/// <summary>
/// Inspector marker: the field is shown but not editable. No behaviour.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
