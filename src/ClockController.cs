using System.Net.NetworkInformation;
using DistantLands.Cozy;
using UnityEngine;
using UnityEngine.UI;

/*
 * Class responsable for controling the clock on the GUI
 */
public class ClockController : MonoBehaviour
{
    private CozyWeather cozyWeather;

    /// <summary>
    /// Finds the CozyWeather in the scene on the first call and caches it for later calls.
    /// </summary>
    public ClockTimestamp GetTimestamp()
    {
        if (cozyWeather == null)
        {
            var foundWeather = GameObject.FindObjectOfType<CozyWeather>();
            if (foundWeather != null)
            {
                cozyWeather = foundWeather;
            }
        }

        return new ClockTimestamp(cozyWeather.calendar.meridiemTime);
    }

    /// <summary>
    /// An end before the start is on the next day, so a span past midnight stays positive.
    /// </summary>
    public int getDiffInMinutes(ClockTimestamp start, ClockTimestamp end)
    {
        return (end.getMinutes() - start.getMinutes() + 24 * 60) % (24 * 60);
    }

    /// <summary>
    /// Reads the cached cozyWeather, which only GetTimestamp assigns, so GetTimestamp must have
    /// been called first. A time before the start is on the next day.
    /// </summary>
    public int getDiffInMinutes(ClockTimestamp start)
    {
        int currentTime = getTimeInMinutes(cozyWeather.calendar.meridiemTime);
        return (currentTime - start.getMinutes() + 24 * 60) % (24 * 60);
    }

    public int getTimeInMinutes(MeridiemTime meridiemTime)
    {
        return meridiemTime.minutes + getHoursInMinutes(meridiemTime);
    }

    /// <summary>
    /// Returns the hour part in minutes, with PM hours shifted by 12: 3 PM gives (3 + 12) * 60 =
    /// 900.
    /// </summary>
    public int getHoursInMinutes(MeridiemTime meridiemTime)
    {
        if (meridiemTime.meridiem == MeridiemTime.Meridiem.PM)
        {
            return (meridiemTime.hours + 12) * 60;
        } else
        {
            return meridiemTime.hours * 60;
        }
    }
}

/*
 * Simple class to keep track of the time in which the player started the session
 * Used to check how long the player has been fishing for
 */
public class ClockTimestamp
{
    // Initial hours and minutes when the timestamp was created
    private int minutes, hours;

    public ClockTimestamp(MeridiemTime meridiemTime)
    {
        minutes = meridiemTime.minutes;
        // Stores hours on a 24-hour basis, so 3 PM is kept as 15.
        hours = meridiemTime.meridiem == MeridiemTime.Meridiem.PM ? meridiemTime.hours + 12 : meridiemTime.hours;
    }

    /*
     * Get the total amount of minutes past this time
     */
    public int getMinutes()
    {
        // For example, 15:20 gives 20 + 15 * 60 = 920.
        return minutes + (hours * 60);
    }
}
