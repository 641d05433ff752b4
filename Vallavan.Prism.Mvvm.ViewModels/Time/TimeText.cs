namespace Vallavan.Time;

public static class TimeText
{
    /// <summary>
    /// How long ago the time was, in lower-case English: "just now", "1 minute ago", "2 days ago",
    /// "3 months ago", "1 year ago".
    /// </summary>
    public static string english(this DateTime time)
    {
        var ago = DateTime.Now - time;
        static string units(double count, string unit) => (int)count == 1 ? $"1 {unit} ago" : $"{(int)count} {unit}s ago";
        return ago.TotalMinutes < 1 ? "just now"
            : ago.TotalHours < 1 ? units(ago.TotalMinutes, "minute")
            : ago.TotalDays < 1 ? units(ago.TotalHours, "hour")
            : ago.TotalDays < 30 ? units(ago.TotalDays, "day")
            : ago.TotalDays < 365 ? units(ago.TotalDays / 30, "month")
            : units(ago.TotalDays / 365, "year");
    }
}
