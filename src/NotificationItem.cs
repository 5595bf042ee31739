/*
 * Shows a title and text, then hides after the given number of seconds and reports its game object
 * through GameEvents so listeners know it ended.
 */
using TMPro;
using UnityEngine;

public class NotificationItem : MonoBehaviour
{
    [SerializeField] GameObject container;
    [SerializeField] TextMeshProUGUI title;
    [SerializeField] TextMeshProUGUI content;

    public void SetContent(string title, string content, float duration)
    {
        container.SetActive(true);
        this.title.SetText(title);
        this.content.SetText(content);
        // Invoke calls the method by name after duration seconds; renaming RemoveNotification
        // breaks this without a compile error.
        Invoke("RemoveNotification", duration);
    }

    void RemoveNotification()
    {
        container.SetActive(false);
        GameEvents.Cur.OnNotificationEnd(gameObject);
    }
}
