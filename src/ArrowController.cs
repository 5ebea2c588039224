using UnityEngine;

/// <summary>
/// The entries line up by index with the arrows array in PlantPlants. Each first piece starts its
/// own planting run.
/// </summary>
public class ArrowController : MonoBehaviour
{
    // All the first pieces tied to a specific arrow
    public GameObject[] firstPieces;
}
