/*
 * Destroys its own game object whenever a scene load is requested.
 */
using UnityEngine;

public class DestroyOnLoad : MonoBehaviour
{
    private void Start()
    {
        GameEvents.Cur.onTryToLoadScene += (loadSaveData, sceneEnum) =>
        {
            Destroy(gameObject);
        };
    }
}
