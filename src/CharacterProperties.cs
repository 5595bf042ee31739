/*
 * Character asset made from the Create menu holding a character's dialog stages and branches, text
 * write delay, body sprite, faces keyed by reaction, and tournament fish-count limits and
 * rarities; DialogReaction pairs one reaction with the sprite shown for it.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Character", order = 2)]
[System.Serializable]
public class CharacterProperties : ScriptableObject
{
    [SerializeField] public DialogStage[] dialogStages;
    [SerializeField] public DialogBranch[] dialogBranches;
    [SerializeField] public string characterName;
    [SerializeField] public float writeDelay;
    [SerializeField] public Sprite characterBody;
    [SerializeField] public List<DialogReaction> characterFaces;

    [Header("Tournament")]
    public int maxFishCount;
    public int minFishCount;
    public RarityEnum[] rarities;
}

[System.Serializable]
public class DialogReaction
{
    [SerializeField] public ReactionEnum reaction;
    [SerializeField] public Sprite image;
}
