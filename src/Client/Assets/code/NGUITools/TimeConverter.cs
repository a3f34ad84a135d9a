/*
 * Estimates the server's wall clock: setServerTime records a server timestamp in milliseconds
 * since the Unix epoch together with the local time of that moment, and currentServerTime adds the
 * local time elapsed since then. Results are shifted by the server's hour offset, so setServerTime
 * must be called before any read.
 */
using System;

public class TimeConverter
{
    private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private static readonly TimeConverter instance = new TimeConverter();
    
    private long baseServerTimestamp;
    
    private DateTime baseClientTime;
    
    private int serverTimeZone;

    private TimeConverter()
    {
    }

    public static void setServerTime(long serverTimestamp, int timeZone)
    {
        instance.baseServerTimestamp = serverTimestamp;
        instance.baseClientTime = DateTime.Now;
        instance.serverTimeZone = timeZone;
    }

    public static DateTime currentServerTime()
    {
        TimeSpan deltaClientTime = DateTime.Now.Subtract(instance.baseClientTime);
        long timestamp = instance.baseServerTimestamp + (long) deltaClientTime.TotalMilliseconds;
        return fromJavaTimestamp(timestamp);
    }

    public static DateTime fromJavaTimestamp(long timestamp)
    {
        // timeZone is in whole hours added to the UTC value, so an offset of 3 moves the result
        // three hours later while its Kind stays Utc.
        return EPOCH.AddMilliseconds(timestamp).AddHours(instance.serverTimeZone);
    }
}
