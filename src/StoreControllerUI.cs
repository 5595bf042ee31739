/*
 * Shows the total price from each store UI update event. The player balance argument is not used.
 */
using TMPro;
using UnityEngine;

public class StoreControllerUI : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI totalPriceValue;

    private void Start()
    {
        GameEvents.Cur.onStoreControllerUIUpdate +=
            (totalPriceValue, totalPlayerBalance) => { this.totalPriceValue.SetText($"{totalPriceValue}"); };
    }
}
