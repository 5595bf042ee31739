/*
 * Keeps the first instance alive across scene loads and destroys the GameObject of any later
 * instance. The static field is shared by every subclass.
 */
using UnityEngine;

public class SingleInstance : MonoBehaviour
{
    private static SingleInstance curSingleInstance;

    protected virtual void Start()
    {
        if (curSingleInstance == null)
        {
            DontDestroyOnLoad(gameObject);
            curSingleInstance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
