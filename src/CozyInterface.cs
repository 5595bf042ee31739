/*
 * Publishes the serialized CozyWeather calendar's meridiem time through GameEvents once, at Start.
 */
using DistantLands.Cozy;
using UnityEngine;

public class CozyInterface : MonoBehaviour
{
    [SerializeField]
    private CozyWeather cozyWeather;

    private void Start()
    {
        GameEvents.Cur.OnMeridiemTimeDefined(cozyWeather.calendar.meridiemTime);
    }
}
