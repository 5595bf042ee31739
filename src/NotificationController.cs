/*
 * Turns catch and mission events into title/content notifications and shows each one using a pool
 * of prefab instances. An object reported through onNotificationEnd is pushed onto
 * emptyNotifications and reused by a later notification. A new instance is created under the
 * container only when that stack is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NotificationController : MonoBehaviour
{
    [SerializeField]
    private GameObject notificationItemPrefab;
    [SerializeField]
    private GameObject notificationContainer;
    [SerializeField]
    private float defaultNotificationDuration;
    private Stack<GameObject> emptyNotifications;

    private void Start()
    {
        emptyNotifications = new Stack<GameObject>();

        GameEvents.Cur.onFishingEnd += (FishProperties fishProperties) => 
        {
            // No notification is raised when the fishing end reports no fish.
            if(fishProperties == null)
            {
                return;
            }
            GameEvents.Cur.OnNewNotification("Fish caught", fishProperties.propName);
        };

        GameEvents.Cur.onMissionStarted += (MissionProperties missionProperties) => { GameEvents.Cur.OnNewNotification(missionProperties.missionName, "Mission started"); };
        // Only the CanBeCompleted state produces a notification. Other state changes are ignored.
        GameEvents.Cur.onMissionStateChange += (MissionProperties missionProperties, MissionState missionState) =>
        {
            if(missionState == MissionState.CanBeCompleted)
            {
                GameEvents.Cur.OnNewNotification(missionProperties.missionName, "Mission can be completed");
            }
        };
        GameEvents.Cur.onMissionCompleted += (List<int> q, MissionRewardItemProperties[] p, MissionProperties missionProperties) => { GameEvents.Cur.OnNewNotification(missionProperties.missionName, "Mission completed"); };

        // Every notification passes through this event, so any script raising OnNewNotification is
        // shown here as well.
        GameEvents.Cur.onNewNotification += (string title, string content) => { AddNotification(title, content); };
        GameEvents.Cur.onNotificationEnd += (GameObject gameObject) => { emptyNotifications.Push(gameObject); };
    }

    private void AddNotification(string title, string content)
    {
        GameObject notificationObject;
        if(emptyNotifications.Count > 0)
        {
            notificationObject = emptyNotifications.Pop();
        }else 
        {
            notificationObject = Instantiate(notificationItemPrefab, notificationContainer.transform);
        }
        AddNotification(title, content, notificationObject);
    }

    private void AddNotification(string title, string content, GameObject newNotification)
    {
        // Each time, the pooled or new object is given the new text and
        // defaultNotificationDuration.
        newNotification.GetComponent<NotificationItem>().SetContent(title, content, defaultNotificationDuration);

        // The shown notification moves to the first sibling, on top of the others.
        newNotification.GetComponent<RectTransform>().SetAsFirstSibling();
    }
}
