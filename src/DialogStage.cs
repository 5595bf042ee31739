/*
 * DialogStage groups dialog lines with a stage type and an end callback set in the inspector;
 * DialogBranch holds a description, two stage indices and a preprocessing option.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[System.Serializable]
public class DialogStage
{
    [SerializeField] public DialogItem[] dialogs;
    [SerializeField] public DialogStageType dialogStageType;
    [SerializeField] public UnityEngine.EventSystems.EventTrigger.TriggerEvent dialogEndCallback;

    public void DialogEndCallback()
    {
        // Builds event data on the current EventSystem with the GameEvents object as the
        // selection, then fires the configured trigger only if one is assigned.
        var eventData = new BaseEventData(EventSystem.current);
        eventData.selectedObject = GameEvents.Cur.gameObject;
        dialogEndCallback?.Invoke(eventData);
    }
}

[System.Serializable]
public class DialogBranch
{
    [SerializeField] public string description;
    [SerializeField] public int dialogStageIndex;
    [SerializeField] public int dialogStageFailIndex;
    [SerializeField] public DialogPreProcessingEnum dialogPreProcessingEnum;
}
