/*
 * Shows the money value as text each time a money-changed event reports a new amount.
 */
using UnityEngine;
using TMPro;

public class MoneyDisplayController : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;

    private void Start()
    {
        GameEvents.Cur.onMoneyChanged += (int newValue) => { text.SetText(newValue.ToString()); };
    }
}
