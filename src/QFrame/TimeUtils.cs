using System;

namespace QFrame
{
    public static class TimeUtils
    {
        private static readonly DateTime sEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Unix time of the moment as text: 13 digits gives milliseconds, any other length
        /// seconds (10 digits).
        /// </summary>
        public static string GetTimeStamp(DateTime time, int digits)
        {
            TimeSpan span = time.ToUniversalTime() - sEpoch;
            long stamp = digits == 13 ? (long)span.TotalMilliseconds : (long)span.TotalSeconds;
            return stamp.ToString();
        }
    }
}
