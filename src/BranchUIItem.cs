/*
 * Shows one dialog branch's description on a button and binds the click to the given action,
 * removing earlier listeners first so a reused pooled item fires only its latest action.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BranchUIItem : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;

    [SerializeField]
    private Button button;

    public void SetupBranch(DialogBranch dialogBranch, UnityAction action)
    {
        text.text = dialogBranch.description;
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(action);
    }

    public void SetSelected()
    {
        button.Select();
    }
}
