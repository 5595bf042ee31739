using Cinemachine;
using DistantLands.Cozy;
using UnityEngine;

/// <summary>
/// Holds no fields and does nothing at runtime.
/// </summary>
public class CameraSetup : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }
}
