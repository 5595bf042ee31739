using UnityEngine;

/// <summary>
/// Gives the water surface height: the height of the Ocean transform, or of this object's own
/// transform until WaterFloat sets Ocean to the water below the float.
/// </summary>
public class OceanManager : MonoBehaviour
{
    private Transform ocean;

    public Transform Ocean { get => ocean; set => ocean = value; }

    public float WaveHeightAtPosition(Vector3 position)
    {
        return (ocean != null ? ocean : transform).position.y;
    }
}
