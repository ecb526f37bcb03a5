/*
 * Converts DateTime values between UTC and a user's local time, using whole-hour zone offsets and
 * one DST window stored in secTimeZone records. GetTimeZoneById resolves a zone id in three steps:
 * the global cache, then the secTimeZonesBR store, then the TimeZoneDB REST service when a record
 * lacks its DST flag or hour offset, saving the result back through Create or Update. The
 * string-id converters shift by HrsOffset and add or remove one hour inside the DST window. The
 * LocalContexts overloads apply them only for LocalContexts.User with a user time zone, and the
 * two-argument overloads take the request from Context.CurrentContext.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;
using SOLLAVO.Core.Apps;
using SOLLAVO.Core.Cache;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Globalization
{
    /// <summary>
    /// Summary description for Methods
    /// </summary>
    public class DateAndTime
    {

        /// <summary>
        /// Only LocalContexts.User converts anything. Any other context, a missing user or time
        /// zone id, or a zone the string-id overload cannot resolve (it returns null) gives back
        /// localDateTime unchanged.
        /// </summary>
        public static DateTime ConvertLocalToUtc(DateTime localDateTime, LocalContexts localContext, ContextRequest contextRequest)
        {
            DateTime? utcDateTime = new DateTime?(localDateTime);
            if (localContext == LocalContexts.User)
            {
                if (contextRequest != null && contextRequest.User != null && contextRequest.User.TimeZoneId != null)
                {
                    utcDateTime = ConvertLocalToUtc(localDateTime, contextRequest.User.TimeZoneId, contextRequest);

                    if (utcDateTime.HasValue)
                    {
                        return utcDateTime.Value;
                    }
                }
            }

            return localDateTime;
        }

        /// <summary>
        /// Returns the secTimeZone for a zone name, or null. Any exception is logged and swallowed,
        /// so callers get whatever was built before the failure, which may be a record still
        /// missing HrsOffset.
        /// </summary>
        public static secTimeZone GetTimeZoneById(string timeZoneId, ContextRequest contextRequest)
        {
            secTimeZone timezone = null;
            try
            {
                Core.My.EventLog.Action("Searching time zone " + timeZoneId);
                // The cache key is "timezone-id-" plus the id. A cached record goes through the
                // same completeness check below as one read from the store, and only records with
                // both UseDST and HrsOffset set are written to the cache here.
                timezone = Caching.GetFromGlobal("timezone-id-" + timeZoneId) as secTimeZone;
                if (timezone == null)
                {
                    // Matches records whose Name equals the id and takes the first match, or null
                    // if there is none.
                    timezone = SOLLAVO.Core.Security.BR.secTimeZonesBR.Instance.GetBy((Expression<Func<secTimeZone, bool>>)((p => p.Name == timeZoneId)), contextRequest).FirstOrDefault();
                    if (timezone != null && timezone.UseDST != null && timezone.HrsOffset != null)
                        Caching.SetToGlobal(timezone, "timezone-id-" + timeZoneId);
                }
                // No record, or a record missing its DST flag or hour offset, triggers a lookup by
                // zone name from the TimeZoneDB service. If the reply is null or its status is not
                // "OK", the null or incomplete timezone is returned as it stands.
                if (timezone == null || timezone.UseDST == null || timezone.HrsOffset == null)
                {
                    var args = new RestServiceArgs();
                    var url = @"http://api.timezonedb.com/v2/get-time-zone?key=" + "YOUR_TIMEZONEDB_API_KEY" + "&format=json&by=zone&zone=" + timeZoneId;
                    args.FullUrl = url;
                    // The HTTP reply is turned into a string and deserialized into
                    // TimeZoneAPIResult. A malformed reply throws and ends in the catch below.
                    var result = Newtonsoft.Json.JsonConvert.DeserializeObject<Core.Security.BR.secTimeZonesBR.TimeZoneAPIResult>(Apps.Services.HttpClient(args).ToString());
                    if (result != null)
                    {
                        if (result.status == "OK")
                        {
                            if (timezone == null)
                                timezone = new secTimeZone();

                            // Only dst == 1 counts as observing DST; any other value sets UseDST
                            // to false.
                            if (result.dst == 1)
                                timezone.UseDST = true;
                            else
                                timezone.UseDST = false;

                            // Unix timestamp is seconds past epoch
                            DateTimeOffset t = DateTimeOffset.FromUnixTimeSeconds(result.dstStart);
                            // The DST bounds are stored as UTC DateTimes, so the window compared
                            // against later is held in UTC.
                            timezone.StartDST = (t.UtcDateTime);

                            t = DateTimeOffset.FromUnixTimeSeconds(result.dstEnd);
                            timezone.EndDST = (t.UtcDateTime);

                            if (timezone.UseDST == true && timezone.StartDST != null && timezone.EndDST != null)
                            {
                                // When the current UTC time lies inside the window, gmtOffset is
                                // taken as the DST offset, and the standard offset is one hour
                                // less. Otherwise gmtOffset is the standard offset, and DST is one
                                // hour more. Example: gmtOffset 7200 during DST gives HrsOffsetDST
                                // 2 and HrsOffset 1.
                                if (timezone.StartDST <= DateTime.UtcNow && DateTime.UtcNow <= timezone.EndDST)
                                {
                                    // gmtOffset is in seconds. Integer division keeps only whole
                                    // hours and truncates toward zero, so 19800 gives 5 and -12600
                                    // gives -3.
                                    timezone.HrsOffsetDST = result.gmtOffset / 60 / 60;
                                    // Whatever its sign, the standard offset becomes HrsOffsetDST
                                    // minus one.
                                    if (timezone.HrsOffsetDST < 0)
                                        timezone.HrsOffset = timezone.HrsOffsetDST - 1;
                                    else
                                        timezone.HrsOffset = timezone.HrsOffsetDST - 1;
                                }
                                else
                                {
                                    timezone.HrsOffset = result.gmtOffset / 60 / 60;
                                    if (timezone.HrsOffset < 0)
                                        timezone.HrsOffsetDST = timezone.HrsOffset + 1;
                                    else
                                        timezone.HrsOffsetDST = timezone.HrsOffset + 1;
                                }
                            }
                            else
                            {
                                // Without DST only HrsOffset is set, and HrsOffsetDST is left as
                                // it was.
                                timezone.HrsOffset = result.gmtOffset / 60 / 60;

                            }


                            // An empty GuidTimeZone leads to Create; any other value leads to
                            // Update. The object returned by either call replaces the local one
                            // and is what this method returns.
                            if (timezone.GuidTimeZone == Guid.Empty)
                                timezone = SOLLAVO.Core.Security.BR.secTimeZonesBR.Instance.Create(timezone, contextRequest);
                            else
                                timezone = SOLLAVO.Core.Security.BR.secTimeZonesBR.Instance.Update(timezone, contextRequest);
                        }
                    }
                }



            }
            catch (Exception ex)
            {

                // Errors from the store, the HTTP call or deserialization are only logged here and
                // do not reach the caller.
                Core.My.EventLog.Exception(ex);
            }

            return timezone;
        }

        /// <summary>
        /// Uses the ambient request from Context.CurrentContext. With no current context or request
        /// it throws a plain Exception instead of falling back to UTC.
        /// </summary>
        public static DateTime ConvertUtcToLocal(DateTime utcDateTime, LocalContexts localContext)
        {
            if (Context.CurrentContext != null && Context.CurrentContext.ContextRequest != null)
            {
                return DateAndTime.ConvertUtcToLocal(utcDateTime, localContext, Context.CurrentContext.ContextRequest);
            }
            else
                throw new Exception("Not context finded");
        }


        /// <summary>
        /// Follows the same ambient-request rule as the UTC-to-local overload above.
        /// </summary>
        public static DateTime ConvertLocalToUtc(DateTime localDateTime, LocalContexts localContext)
        {
            if (Context.CurrentContext != null && Context.CurrentContext.ContextRequest != null)
            {
                return DateAndTime.ConvertLocalToUtc(localDateTime, localContext, Context.CurrentContext.ContextRequest);
            }
            else
                throw new Exception("Not context finded");
        }

        /// <summary>
        /// Returns null when the zone cannot be resolved. A resolved zone must have HrsOffset set,
        /// because .Value throws InvalidOperationException otherwise. Example: HrsOffset 2 and
        /// local 10:00 give 08:00 UTC, or 07:00 if 08:00 falls inside the DST window.
        /// </summary>
        public static DateTime? ConvertLocalToUtc(DateTime localDateTime, string localTimeZoneId, ContextRequest contextRequest)
        {
            DateTime? utcDateTime = null;
            secTimeZone localTimeZone = GetTimeZoneById(localTimeZoneId, contextRequest);
            if (localTimeZone != null)
            {
                int hrs = localTimeZone.HrsOffset.Value;

                // The offset is negated in either branch, so adding it subtracts the zone offset
                // from the local time.
                if (hrs < 0)
                {
                    hrs = (hrs * -1);
                }
                else
                {
                    hrs = (hrs * -1);
                }

                utcDateTime = localDateTime.AddHours(hrs);
                if (localTimeZone.UseDST == true && localTimeZone.StartDST != null && localTimeZone.EndDST != null)
                {
                    // The stored window belongs to one year. For any other year, its month, day
                    // and time are copied onto the local date's year, which overwrites StartDST
                    // and EndDST on the object returned by GetTimeZoneById. A 29 February bound
                    // moved to a non-leap year makes the DateTime constructor throw.
                    if (localDateTime.Year != localTimeZone.StartDST.Value.Year)
                    {
                        localTimeZone.StartDST = new DateTime(localDateTime.Year, localTimeZone.StartDST.Value.Month, localTimeZone.StartDST.Value.Day, localTimeZone.StartDST.Value.Hour, localTimeZone.StartDST.Value.Minute, localTimeZone.StartDST.Value.Second);
                        localTimeZone.EndDST = new DateTime(localDateTime.Year, localTimeZone.EndDST.Value.Month, localTimeZone.EndDST.Value.Day, localTimeZone.EndDST.Value.Hour, localTimeZone.EndDST.Value.Minute, localTimeZone.EndDST.Value.Second);
                    }

                    // The window is in UTC, so it is tested against the offset-shifted value with
                    // inclusive bounds, and a match removes the extra DST hour.
                    if (localTimeZone.StartDST.Value <= utcDateTime)
                    {
                        if (localTimeZone.EndDST.Value >= utcDateTime)
                        {
                            utcDateTime = utcDateTime.Value.AddHours(-1);
                        }
                    }
                }
            }
            return utcDateTime;
        }


        /// <summary>
        /// A null or empty zone id returns the UTC value unchanged. A zone that cannot be resolved,
        /// or one without HrsOffset, returns null. Example: HrsOffset -5 and 15:00 UTC give 10:00,
        /// or 11:00 when 10:00 falls inside the DST window.
        /// </summary>
        public static DateTime? ConvertUtcToLocal(DateTime utcDateTime, string localTimeZoneId, ContextRequest contextRequest)
        {
            DateTime? localDateTime = null;

            if (string.IsNullOrEmpty(localTimeZoneId))
            {
                localDateTime = (DateTime?)utcDateTime;
                return localDateTime;
            }

            secTimeZone localTimeZone = GetTimeZoneById(localTimeZoneId, contextRequest);
            if (localTimeZone != null)
            {
                if (localTimeZone.HrsOffset.HasValue)
                {
                    localDateTime = utcDateTime.AddHours(localTimeZone.HrsOffset.Value);
                    if (localTimeZone.UseDST == true && localTimeZone.StartDST != null && localTimeZone.EndDST != null)
                    {
                        // As in the local-to-UTC direction, a window from another year is moved
                        // onto utcDateTime's year and written back to the secTimeZone object.
                        if (utcDateTime.Year != localTimeZone.StartDST.Value.Year)
                        {
                            localTimeZone.StartDST = new DateTime(utcDateTime.Year,
                                                                  localTimeZone.StartDST.Value.Month,
                                                                  localTimeZone.StartDST.Value.Day,
                                                                  localTimeZone.StartDST.Value.Hour,
                                                                  localTimeZone.StartDST.Value.Minute,
                                                                  localTimeZone.StartDST.Value.Second);
                            localTimeZone.EndDST = new DateTime(utcDateTime.Year,
                                                                  localTimeZone.EndDST.Value.Month,
                                                                  localTimeZone.EndDST.Value.Day,
                                                                  localTimeZone.EndDST.Value.Hour,
                                                                  localTimeZone.EndDST.Value.Minute,
                                                                  localTimeZone.EndDST.Value.Second);
                        }

                        // Here the window is tested against the already shifted local time rather
                        // than the UTC input, with inclusive bounds.
                        if (localTimeZone.StartDST.Value <= localDateTime)
                        {
                            if (localTimeZone.EndDST.Value >= localDateTime)
                            {
                                localDateTime = localDateTime.Value.AddHours(1);
                            }
                        }
                    }
                }

            }

            return localDateTime;
        }

        /// <summary>
        /// If the request's user has no TimeZoneId, the user record is first looked up by GuidUser.
        /// A stored zone is copied onto contextRequest.User; otherwise Utils.SetUserDefaultTimeZone
        /// is called. Non-User contexts and failed conversions return utcDateTime unchanged.
        /// </summary>
        public static DateTime ConvertUtcToLocal(DateTime utcDateTime, LocalContexts localContext, ContextRequest contextRequest)
        {
            DateTime? localDateTime = null;

            if (localContext == LocalContexts.User)
            {
                if (contextRequest != null && contextRequest.User != null && contextRequest.User.TimeZoneId == null)
                {
                    var user = Security.BR.secUsersBR.Instance.GetBy(p => p.GuidUser == contextRequest.User.GuidUser, contextRequest).FirstOrDefault();
                    if (user == null || user.TimeZoneId == null)
                    {
                        Utils.SetUserDefaultTimeZone(contextRequest);
                    }
                    else if (user != null && user.TimeZoneId != null)
                        contextRequest.User.TimeZoneId = user.TimeZoneId;
                }

                // TimeZoneId is read again, so whatever the lookup or the default-zone call left
                // on the request is used.
                if (contextRequest != null && contextRequest.User != null && contextRequest.User.TimeZoneId != null)
                {
                    localDateTime = ConvertUtcToLocal(utcDateTime, contextRequest.User.TimeZoneId, contextRequest);

                    if (localDateTime.HasValue)
                    {
                        return localDateTime.Value;
                    }
                }
            }

            return utcDateTime;
        }

        /// <summary>
        /// Starts from DateTime.UtcNow and converts it only for LocalContexts.User with a user time
        /// zone. Unlike ConvertUtcToLocal, it does not look up or default a missing zone, so in
        /// that case it returns the current UTC time.
        /// </summary>
        public static DateTime GetLocalNow(LocalContexts localContext, ContextRequest contextRequest)
        {
            DateTime? localDateTime = DateTime.UtcNow;

            if (localContext == LocalContexts.User)
            {
                if (contextRequest != null && contextRequest.User != null && contextRequest.User.TimeZoneId != null)
                {
                    DateTime? convertedDateTime = DateAndTime.ConvertUtcToLocal(localDateTime.Value, contextRequest.User.TimeZoneId, contextRequest);

                    if (convertedDateTime.HasValue)
                    {
                        return convertedDateTime.Value;
                    }
                }
            }
            return localDateTime.Value;
        }

    }
}
