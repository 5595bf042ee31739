/*
 * Sets the portrait body sprite and the face sprite whose reaction matches the given one. A null
 * character leaves both images unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogPortraitController : MonoBehaviour
{
    [SerializeField]
    private Image bodyImage, faceImage;

    public void SetCharacterPortrait(CharacterProperties characterProperties, ReactionEnum dialogReaction)
    {
        if (characterProperties != null)
        {
            bodyImage.sprite = characterProperties.characterBody;
            faceImage.sprite = characterProperties.characterFaces.Find(x => x.reaction == dialogReaction).image;
        }
    }
}
