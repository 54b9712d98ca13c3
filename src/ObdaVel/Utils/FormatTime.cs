/*
 * Converts DateTime values to whole seconds since the Unix epoch, for a given time or for the
 * current UTC time.
 */
using System;

namespace ObdaVel.Utils
{
    /// <summary>
    /// Times as time_t: whole seconds since 1970-01-01 UTC.
    /// </summary>
    public static class FormatTime
    {
        private static readonly DateTime m_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long DateTimeToTimeT(DateTime time)
        {
            // Local and Unspecified times are shifted to UTC first; the cast drops the fraction
            // toward zero, so 1.9 s gives 1.
            return (long)(time.ToUniversalTime() - m_epoch).TotalSeconds;
        }

        public static long CurrentDateTimeToTime_T()
        {
            return DateTimeToTimeT(DateTime.UtcNow);
        }
    }
}
