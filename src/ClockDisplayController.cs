using DistantLands.Cozy;
using TMPro;
using UnityEngine;

public class ClockDisplayController : MonoBehaviour
{
    // Text reference from which this class will update
    [SerializeField]
    private TMP_Text text;

    private MeridiemTime meridiemTime;
    
    // Used in the update method, stores the text which will be applied to the TMP_Text
    private string nextText;

    private void Start()
    {
        // meridiemTime stays null until this event fires. The handler is never removed.
        GameEvents.Cur.onMeridiemTimeDefined += (MeridiemTime newTime) => meridiemTime = newTime;
    }

    // Update is called every frame on the engine
    private void Update()
    {
        nextText = "00:00 am";

        if (meridiemTime != null)
        {
            // Values are not zero-padded, so 3 hours and 5 minutes reads "3:5 PM".
            nextText =
                $"{meridiemTime.hours}:{meridiemTime.minutes} {meridiemTime.meridiem}";
        }
        
        text.SetText(nextText);
    }
}
