using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each instance shifts its sprites' sorting order by jumpPerInstance times the number of earlier
/// instances sharing its tag, e.g. the third instance with jump 4 adds 8.
/// </summary>
[ExecuteInEditMode]
public class LayerOffset : MonoBehaviour
{
    private SpriteRenderer[] spriteRenderers;

    /// <summary>
    /// Static, so counts persist across scenes and only grow; nothing here resets them.
    /// </summary>
    static Dictionary<string, int> currentOffset = new Dictionary<string, int>();
    public int jumpPerInstance = 4;
    public string layerOffsetTag;

    private void Awake()
    {
        // Awake runs in the editor too, where the shifted orders would be saved with the scene and
        // shifted again on every load, so the offset is only added in play.
        if (!Application.isPlaying)
        {
            return;
        }

        spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();

        if (!currentOffset.ContainsKey(layerOffsetTag))
        {
            Debug.Log("Adding new tag:" + layerOffsetTag);
            currentOffset[layerOffsetTag] = 0;
        }

        foreach (var spriteRenderer in spriteRenderers)
        {
            // Adds to the order set in the editor, so each instance keeps its own internal
            // layering.
            spriteRenderer.sortingOrder = spriteRenderer.sortingOrder + jumpPerInstance * currentOffset[layerOffsetTag];
        }
        currentOffset[layerOffsetTag]++;
    }
}
