/*
 * Serializable dialog line holding its text, dialog type and attached reaction.
 */
using UnityEngine;

[System.Serializable]
public class DialogItem
{
    [SerializeField] public string content;
    [SerializeField] public DialogType dialogType;
    [SerializeField] public ReactionEnum reaction;
}
