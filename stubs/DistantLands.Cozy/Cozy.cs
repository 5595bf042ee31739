// Stand-in for the weather clock package (DistantLands.Cozy): a clock that advances the time of
// day each frame and keeps one MeridiemTime object up to date.
using UnityEngine;

namespace DistantLands.Cozy
{
    /// <summary>A 12-hour time: hours 0 to 11 with AM or PM.</summary>
    public class MeridiemTime
    {
        public enum Meridiem { AM, PM }

        public int hours;
        public int minutes;
        public Meridiem meridiem;
    }

    public class CozyCalendar
    {
        public MeridiemTime meridiemTime = new MeridiemTime();
    }

    public class CozyWeather : MonoBehaviour
    {
        /// <summary>Real seconds of scaled game time that one whole day takes.</summary>
        public float dayLengthInSeconds = 600f;
        /// <summary>Time of day from 0 (midnight) to 1.</summary>
        public float dayPercentage = 0.5f;
        public CozyCalendar calendar = new CozyCalendar();

        public float GetCurrentDayPercentage() => dayPercentage;

        private void Awake() => UpdateCalendar();

        private void Update()
        {
            dayPercentage += Time.deltaTime / dayLengthInSeconds;
            if (dayPercentage >= 1f) dayPercentage -= 1f;
            UpdateCalendar();
        }

        private void UpdateCalendar()
        {
            int minutesOfDay = (int)(dayPercentage * 24 * 60);
            MeridiemTime t = calendar.meridiemTime;
            t.meridiem = minutesOfDay >= 12 * 60 ? MeridiemTime.Meridiem.PM : MeridiemTime.Meridiem.AM;
            t.hours = minutesOfDay / 60 % 12;
            t.minutes = minutesOfDay % 60;
        }
    }
}
