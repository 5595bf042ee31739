/*
 * Editor-creatable asset holding a single duration value for a notification.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Notification", order = 6)]
public class NotificationProperties : ScriptableObject
{
    [SerializeField] public float duration;
}
