/*
 * Keeps a target light intensity that can be switched off and back on. Start stores the serialized
 * target as the on value, turnOff sets the target to 0, and turnOn restores the stored value.
 */
using UnityEngine;

[System.Serializable]
public class ManagedLight : MonoBehaviour
{
    public Light lightObject;
    public float targetIntencity;

    public bool alwaysUpdate; 

    private float realIntencity;
    
    public virtual void Start()
    {
        realIntencity = targetIntencity;
        // The lightObject assigned in the inspector is replaced by this object's own Light.
        lightObject = GetComponent<Light>();
    }

    public void turnOff()
    {
        targetIntencity = 0f;
    }
    
    public void turnOn()
    {
        targetIntencity = realIntencity;
    }
}
