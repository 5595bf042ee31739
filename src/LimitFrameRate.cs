/*
 * Applies the inspector frame rate to Application.targetFrameRate once at start.
 */
using UnityEngine;

public class LimitFrameRate : MonoBehaviour
{
    [SerializeField] int targetFrameRate;

    void Start()
    {
        Application.targetFrameRate = targetFrameRate;
    }
}
