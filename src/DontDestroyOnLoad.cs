/*
 * Keeps the first object with this component across scene loads and destroys later duplicates.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    private static DontDestroyOnLoad cur;

    private void Start()
    {
        if (cur != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        cur = this;
    }
}
