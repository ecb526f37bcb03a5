/*
 * Writes event-log records, and can build exception issue records, through the business-rule
 * classes. The public Error, Warning and Action overloads pass an action kind, a title, and an
 * optional long message or request context to the private Log overloads. Those overloads, like
 * Exception, hand the work to Task.Run and return at once. CreateEventLog runs on a pool thread:
 * it fills a secEventLog with the message, a truncated title, process and thread ids, user, module
 * and company, then stores it and swallows any failure. CreateIssue walks an exception's stack
 * frames and groups repeated errors by their throw location, counting how often each occurs.
 */
using SOLLAVO.Core.Cache;
using SOLLAVO.Core.Common;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace SOLLAVO.Core.My
{
    /// <summary>
    /// Clase para registrar varios tipos de errores
    /// </summary>
    public class EventLog
    {


        /// <summary>
        /// Recorta y devuelve la string de largo establecido
        /// </summary>
        /// <param name="text"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        private static string GetStringLimited(string text,int limit) 
        {
            // Keeps the tail rather than the head. For a 130-character path and a limit of 100,
            // Substring(30, 100) returns the last 100 characters, so the file name at the end
            // survives. Text at or under the limit comes back unchanged; null text throws.
            if (text.Length > limit)
            {
                text = text.Substring(text.Length - limit, limit);
            }
            return text;
        }

        /// <summary>
        /// Crea un registro de incidente.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="action"></param>
        /// <param name="title"></param>
        /// <param name="largeMessage"></param>
        /// <param name="contextRequest"></param>
        private static secIssue CreateIssue(Exception ex, Actions action, string title, string largeMessage,ContextRequest contextRequest = null)
        {
            // Stays null when the exception has no frames or none of them carries a file name, so
            // the caller gets null in those cases.
            secIssue issue = null;
            // Passing true requests file and line data; a frame reports a file name only when
            // debug symbols are available, and the code below ignores frames without one.
            StackTrace stackTrace = new StackTrace(ex,true);
            if (stackTrace.GetFrames() != null)
            {

                // Only frames with a file name are counted and indexed below, so framework frames
                // without symbols never become start or end points.
                var framesCount = stackTrace.GetFrames().Count(p=> p.GetFileName() != null);
                var fileStart = "";
                int? lineNumberStart = null;
                var methodStart = "";
                var classStart = "";
                int? lineNumberEnd = null;
                var fileEnd = "";
                var methodEnd = "";
                var classEnd = "";
                bool stackCreated = false;

                // With two or more such frames, the last one is the outermost method the exception
                // passed through, and it is recorded as the start. Example: with three
                // file-bearing frames, index 2 is the start and index 0 is the end.
                if (framesCount > 1)
                {
                    var frameStart = stackTrace.GetFrames().Where(p => p.GetFileName() != null).ToArray()[framesCount-1];
                    // Paths are cut to their last 100 characters through GetStringLimited.
                    fileStart = GetStringLimited(frameStart.GetFileName(),100);
                    lineNumberStart = frameStart.GetFileLineNumber();
                    methodStart = frameStart.GetMethod().Name;
                    classStart = frameStart.GetMethod().ReflectedType.Name;
                    stackCreated = true;
                }


                // Equivalent to framesCount >= 1. Frame 0 is the method where the exception was
                // thrown and is recorded as the end; with exactly one frame, only the end fields
                // are filled.
                if (framesCount == 1 || framesCount > 1)
                {
                    var frameEnd = stackTrace.GetFrames().Where(p => p.GetFileName() != null).ToArray()[0];
                    fileEnd = GetStringLimited(frameEnd.GetFileName(),100);
                    lineNumberEnd = frameEnd.GetFileLineNumber();
                    methodEnd = frameEnd.GetMethod().Name;
                    classEnd = frameEnd.GetMethod().ReflectedType.Name;
                    stackCreated = true;
                }
                else
                {
                    // Reached only when no frame has a file name; stackCreated stays false, so no
                    // issue is built and null is returned.
                    if (contextRequest != null)
                    {
                        if (contextRequest.HttpContext != null)
                        {
                            var request = contextRequest.HttpContext.Request;                            
                        }
                    }
                }

                if (stackCreated)
                {
                    // Any exception from the lookups and saves below is caught and dropped. The
                    // method then returns whatever issue holds at that point, which can be the
                    // new, unsaved instance.
                    try
                    {
                        issue = new secIssue();

                        if (framesCount > 1 && fileStart != null)
                        {
                            issue.ErrorStartFile = fileStart;
                            issue.ErrorStartLine = lineNumberStart;
                            issue.ErrorStartMethod = methodStart;
                        }
                        if (framesCount>=1 && fileEnd != null)
                        {
                            issue.ErrorEndFile = fileEnd;
                            issue.ErrorEndLine = lineNumberEnd;
                            issue.ErrorEndMethod = methodEnd;
                        }


                        // Repeats are grouped by throw location alone: a stored issue with the
                        // same end method name and end line counts as the same error, whatever its
                        // file or message.
                        var existingError = secIssuesBR.Instance.GetBy(p => p.ErrorEndMethod == issue.ErrorEndMethod && p.ErrorEndLine == issue.ErrorEndLine,contextRequest).FirstOrDefault();
                        if (existingError != null)
                        {
                            issue = existingError;
                            // The count includes the first report. A stored issue with no count
                            // yet becomes 2, the stored one plus this one; otherwise the count
                            // rises by one, e.g. 5 to 6.
                            if (issue.ErrorOccurrences.HasValue)
                            {
                                issue.ErrorOccurrences = issue.ErrorOccurrences.Value + 1;
                            }
                            else
                            {
                                issue.ErrorOccurrences = 2;
                            }
                            issue = secIssuesBR.Instance.Update(issue, contextRequest);
                        }
                        else
                        {
                            // The full exception text, stack trace included, goes to Description;
                            // the short message becomes the Title.
                            issue.Description = ex.ToString();
                            issue.Title = ex.Message;
                            issue.Public = true;


                            // The issue type is the value error-system of the IssueType catalog.
                            // If that value is missing, it is created here and attached to the
                            // IssueType catalog looked up by key, so later issues find and reuse
                            // it.
                            var issueType = secReusableCatalogValuesBR.Instance.GetBy(p => p.secReusableCatalog.NameKey == "IssueType" && p.ValueString == "error-system",contextRequest).FirstOrDefault();
                            if (issueType == null)
                            {
                                issueType = new secReusableCatalogValue();
                                var catalog = secReusableCatalogsBR.Instance.GetBy(p => p.NameKey == "IssueType", contextRequest).FirstOrDefault();
                                issueType.secReusableCatalog = catalog;
                                issueType.ValueString = "error-system";
                                issueType = secReusableCatalogValuesBR.Instance.Create(issueType,contextRequest);
                            }
                            issue.secReusableIssueType = issueType;

                            // With a null contextRequest this line throws; the catch below then
                            // leaves the new, unsaved issue as the result.
                            if (contextRequest.CurrentContext.Module != null)
                            {
                                issue.secModule = contextRequest.CurrentContext.Module;
                            }
                            issue = secIssuesBR.Instance.Create(issue, contextRequest);
                        }
                    }
                    catch (Exception exInner)
                    {

                    }
                }
            }
            // Returns the created or updated issue on success, or null when no frame with a file
            // name was found.
            return issue;
        }      

        /// <summary>
        /// Crea un registro de log event.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="action"></param>
        /// <param name="title"></param>
        /// <param name="largeMessage"></param>
        /// <param name="contextRequest"></param>
        private static void CreateEventLog(Exception ex,Actions action, string title,string largeMessage,ContextRequest contextRequest)
        {
            try
            {

                // A missing context is replaced by a fresh ContextRequest. When an accessor and a
                // current context exist, the user and company are copied from
                // Context.CurrentContext so the record can still be attributed. All four private
                // Log overloads that take no context arrive here with null.
                if (contextRequest == null)
                {
                    contextRequest = new ContextRequest();
                    if (contextRequest.ContextAccessor != null)
                    {
                        if (Context.CurrentContext != null)
                        {
                            contextRequest.User = Context.CurrentContext.User;
                            contextRequest.Company = Context.CurrentContext.Company;

                            string area = null;
                            if (contextRequest.HttpContext.Request != null)
                            {
                                if (contextRequest.ContextAccessor != null)
                                {
                                    if (contextRequest.ContextAccessor.ActionContext.RouteData.Values["area"]!=null)
                                    {
                                        area = contextRequest.ContextAccessor.ActionContext.RouteData.Values["area"].ToString();
                                    }
                                }
                            }
                        }
                    }
                }

                secEventLogsBR secEventLogsBR = new SOLLAVO.Core.Security.BR.secEventLogsBR();
                secEventLog eventLog = new secEventLog();
                if (ex != null)
                {
                    // Marks entries written from the exception path.
                    eventLog.IsException = true;
                }
                // Order of precedence for the stored text: a given exception supplies its full
                // ToString text; otherwise largeMessage is used when present; otherwise the title.
                if (ex != null)
                {
                    eventLog.Message = ex.ToString();
                }
                else if (largeMessage != null)
                {
                    eventLog.Message = largeMessage;
                }
                else
                {
                    eventLog.Message = title;
                }

                // Process and managed thread ids are stored as strings. Because every caller
                // reaches this method through Task.Run, the thread id is that of the pool thread,
                // not the caller's.
                eventLog.ProcessId = Process.GetCurrentProcess().Id.ToString();
                // Timestamps are stored in UTC.
                eventLog.CreatedDate = DateTime.UtcNow;
                if (ex != null)
                {
                    if (String.IsNullOrEmpty(eventLog.Title))
                    {
                        // Exception titles are capped at 299 characters: a 350-character message
                        // keeps its first 299, while a 120-character one is stored whole.
                        if (ex.Message.Length > 299)
                        {
                            eventLog.Title = ex.Message.Substring(0, 299);
                        }
                        else
                        {
                            eventLog.Title = ex.Message;
                        }
                    }
                }
                else
                {
                    // Without an exception, the title is the only source; a null title makes
                    // Length throw, and the outer catch then drops the whole entry.
                    eventLog.Title = title;
                    if (eventLog.Title.Length > 299)
                    {
                        eventLog.Title = eventLog.Title.Substring(0, 299);
                    }
                    else
                    {
                        eventLog.Title = eventLog.Title;
                    }
                }

                eventLog.Win32ThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
                // CreatedBy stays unset when the context carries no user, for example when no
                // current context could be found while building one above.
                if (contextRequest.User != null)
                {
                    eventLog.CreatedBy = contextRequest.User.GuidUser;
                }

                // Module and company are taken directly from the context and may be null; a
                // context built above sets only user and company, so its module is whatever
                // ContextRequest provides by default.
                eventLog.secModule = contextRequest.Module;

                eventLog.secCompany = contextRequest.Company;

                // Any failure up to and including this save is swallowed by the catch below, so an
                // exception never escapes onto the pool thread.
                secEventLogsBR.Create(eventLog,contextRequest);
            }
            catch (Exception exInner)
            {
            }
        }

        /// <summary>
        /// Loguea una excepción.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="contextRequest"></param>
        /// <returns></returns>
        public static bool Exception(Exception ex, ContextRequest contextRequest = null)
        {
            // Returns true once the work is queued. The outcome of the write itself is never
            // reported, because CreateEventLog runs later and swallows its own errors.
            try
            {

                if (contextRequest != null)
                {
                    var context = contextRequest.HttpContext;
                }

                // The task is neither awaited nor observed; the caller continues immediately while
                // the record is written in the background.
                Task t = Task.Run(() =>
                {
                    CreateEventLog(ex, EventLog.Actions.Error,null,null,contextRequest);
                });
                return true;
            }
            catch (Exception exInner)
            {
                // Reached only if scheduling the task itself throws.
                return false;
            }
        }

        /// <summary>
        /// Crea un registro de log event.
        /// </summary>
        /// <param name="actionType"></param>
        /// <param name="title"></param>
        private static void Log(Actions actionType, string title)
        {
            // Fire-and-forget with no context, so CreateEventLog rebuilds one from
            // Context.CurrentContext on the pool thread.
            Task t = Task.Run(() =>
            {
                CreateEventLog(null, actionType, title, null, null);
            });
        }

        /// <summary>
        /// Crea un registro de log event.
        /// </summary>
        /// <param name="actionType"></param>
        /// <param name="title"></param>
        /// <param name="largeMessage"></param>
        private static void Log(Actions actionType, string title, string largeMessage)            
        {
            // Same as the title-only overload, except the long message is stored as the message
            // text while the title stays the title.
            Task t = Task.Run(() =>
            {
                CreateEventLog(null, actionType, title, largeMessage, null);
            });
        }

        /// <summary>
        /// Crea un registro de log event.
        /// </summary>
        /// <param name="actionType"></param>
        /// <param name="title"></param>
        /// <param name="contextRequest"></param>
        private static void Log(Actions actionType, string title, ContextRequest contextRequest)
        {
            // The supplied context is used as is; a null one falls back to the same rebuild inside
            // CreateEventLog.
            Task t = Task.Run(() =>
            {
                CreateEventLog(null, actionType, title,null, contextRequest);
            });
        }

        /// <summary>
        /// Crea un registro de log event.
        /// </summary>
        /// <param name="actionType"></param>
        /// <param name="title"></param>
        /// <param name="largeMessage"></param>
        /// <param name="contextRequest"></param>
        private static void Log(Actions actionType, string title, string largeMessage,  ContextRequest contextRequest)
        {
            // Title and long message travel with the given context: the long message becomes the
            // stored text and the title the title.
            Task t = Task.Run(() =>
            {
                CreateEventLog(null, actionType, title,largeMessage, contextRequest);
            });
        }

        /// <summary>
        /// Kind of event passed from every public entry point down to CreateEventLog. Error is used
        /// for exceptions and error messages, and Info is the default for the Action overloads that
        /// take no kind.
        /// </summary>
        public enum Actions
        {
            /// <summary>
            /// Acción de tipo Error.
            /// </summary>
            Error,
            /// <summary>
            /// Acción de tipo Process.
            /// </summary>
            Process,
            /// <summary>
            /// Acción de tipo Warning.
            /// </summary>
            Warning,
            /// <summary>
            /// Acción de tipo Info.
            /// </summary>
            Info,
            /// <summary>
            /// Acción de tipo Add.
            /// </summary>
            Add,
            /// <summary>
            /// Acción de tipo Remove.
            /// </summary>
            Remove,
            /// <summary>
            /// Acción de tipo Update.
            /// </summary>
            Update
        }

        /// <summary>
        /// Loguea una excepción.
        /// </summary>
        /// <param name="ex"></param>
        public static void Error(Exception ex)
        {
            // Takes the same background path as Exception, with no request context.
            EventLog.Exception(ex);
        }

        /// <summary>
        /// Crea un log event sobre un error.
        /// </summary>
        /// <param name="message"></param>
        public static void Error(string message)
        {
            // Logged as an Error event with no exception text, so the message serves as both the
            // title and the stored text.
            Log(EventLog.Actions.Error, message);
        }

        /// <summary>
        /// Crea un log event sobre un error.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="contextRequest"></param>
        public static void Error(string message, ContextRequest contextRequest)
        {
            // Same as the message-only overload, but the given context supplies the user, module
            // and company.
            Log(EventLog.Actions.Error, message, contextRequest);
        }


        /// <summary>
        /// Crea un log event de tipo warning.
        /// </summary>
        /// <param name="message"></param>
        public static void Warning(string message)
        {
            // Warning event with no context; the title is also the stored text.
            Log(EventLog.Actions.Warning, message);
        }

        /// <summary>
        /// Crea un log event de tipo warning.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="contextRequest"></param>
        public static void Warning(string message, ContextRequest contextRequest)
        {
            // Warning event attributed through the given context.
            Log(EventLog.Actions.Warning, message, contextRequest);
        }

        /// <summary>
        /// Crea un log event.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="message"></param>
        public static void Action(EventLog.Actions action, string message)
        {
            // Any action kind, with no context; the message is both title and stored text and must
            // not be null.
            Log(action, message);
        }

        /// <summary>
        /// Crea un log event.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="contextRequest"></param>
        public static void Action(string title, ContextRequest contextRequest)
        {
            // Info event with no long message, so the title is also the stored text.
            Log(EventLog.Actions.Info, title, (string)null, contextRequest);
        }

        /// <summary>
        /// Crea un log event.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="contextRequest"></param>
        public static void Action(string title, string message, ContextRequest contextRequest)
        {
            // Info event: the title stays the title and the message becomes the stored text.
            Log(EventLog.Actions.Info, title, message, contextRequest);
        }

        /// <summary>
        /// Crea un log event.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="message"></param>
        /// <param name="contextRequest"></param>
        public static void Action(EventLog.Actions action, string message, ContextRequest contextRequest)
        {
            // The message is used as the title, truncated to 299 characters, and also as the full
            // stored text.
            Log(action, message, contextRequest);
        }

        /// <summary>
        /// Crea un log event.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="title"></param>
        /// <param name="message"></param>
        public static void Action(EventLog.Actions action, string title, string message, ContextRequest contextRequest)
        {
            // Title and message stay separate here, unlike the three-argument overload with an
            // action kind.
            Log(action, title, message, contextRequest);
        }
            
        /// <summary>
        /// Crea un log event.
        /// </summary>
        /// <param name="title"></param>
        public static void Action(string title)
        {
            // Info event with no context; the background write rebuilds one.
            Log(EventLog.Actions.Info, title);
        }

    }


}
