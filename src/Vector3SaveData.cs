/*
 * Serializable copy of a vector's three components, built from separate floats or from a Vector3.
 */
using UnityEngine;

[System.Serializable]
public class Vector3SaveData
{
    public float x;
    public float y;
    public float z;

    public Vector3SaveData(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public Vector3SaveData(Vector3 vector3)
    {
        this.x = vector3.x;
        this.y = vector3.y;
        this.z = vector3.z;
    }
}
