/*
 * Updates the bait icon image to the sprite of each newly selected bait.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaitDisplayUIController : MonoBehaviour
{
    [SerializeField]
    private Image image;

    private void Start()
    {
        GameEvents.Cur.onBaitChanged += (BaitProperties baitProp) => {
            image.sprite = baitProp.sprite;
        };
    }
}
