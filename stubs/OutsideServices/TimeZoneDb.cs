// Stands in for the TimeZoneDB REST API (api.timezonedb.com) that SOLLAVO.Core.Globalization.DateAndTime
// calls: v2/get-time-zone?by=zone&zone=<IANA name> answers the zone's offset now and its daylight-saving
// period of this year (the UTC hours where it begins and ends) from the machine's time-zone data.
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace OutsideServices
{
    public static class TimeZoneDb
    {
        public static void Map(WebApplication app)
        {
            app.MapGet("/v2/get-time-zone", (string zone) =>
            {
                if (zone == null || !TimeZoneInfo.TryFindSystemTimeZoneById(zone, out TimeZoneInfo info))
                    return Results.Json(new { status = "FAILED", message = "Record not found." });
                DateTime now = DateTime.UtcNow;
                long start = 0, end = 0;
                bool before = info.IsDaylightSavingTime(new DateTime(now.Year, 1, 1, 0, 0, 0, DateTimeKind.Utc));
                for (var hour = new DateTime(now.Year, 1, 1, 1, 0, 0, DateTimeKind.Utc); hour.Year == now.Year; hour = hour.AddHours(1))
                {
                    bool dst = info.IsDaylightSavingTime(hour);
                    if (dst != before)
                    {
                        if (dst) start = new DateTimeOffset(hour).ToUnixTimeSeconds();
                        else end = new DateTimeOffset(hour).ToUnixTimeSeconds();
                    }
                    before = dst;
                }
                return Results.Json(new
                {
                    status = "OK",
                    zoneName = info.Id,
                    gmtOffset = (int)info.GetUtcOffset(now).TotalSeconds,
                    dst = info.IsDaylightSavingTime(now) ? 1 : 0,
                    dstStart = start,
                    dstEnd = end
                });
            });
        }
    }
}
