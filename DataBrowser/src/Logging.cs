/*
 * Keeps an in-memory log that the log grid shares. Each severity method tags its entry with the
 * calling member's name and passes it to Add. Add appends the entry under a lock on Items and
 * drops the oldest entry once the list is full. Creating a Log also asks the LoggingControl to
 * repaint if its handle exists, and that repaint reads Items under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace DataBrowser
{
    public class Logging
    {
        /// <summary>
        /// Shared with LoggingControl, so any reader or writer must lock on this list.
        /// </summary>
        public static List<Log> Items = new List<Log>(100);

        public static void Debug(string message, Exception ex = null, [CallerMemberName] string caller = null)
        {
            Add(Severity.Debug, caller, message, ex);
        }

        public static void Info(string message, Exception ex = null, [CallerMemberName] string caller = null)
        {
            Add(Severity.Info, caller, message, ex);
        }

        public static void Warning(string message, Exception ex = null, [CallerMemberName] string caller = null)
        {
            Add(Severity.Warning, caller, message, ex);
        }

        public static void Error(string message, Exception ex = null, [CallerMemberName] string caller = null)
        {
            Add(Severity.Error, caller, message, ex);
        }

        public static void Critical(string message, Exception ex = null, [CallerMemberName] string caller = null)
        {
            Add(Severity.Critical, caller, message, ex);
        }

        private static void Add(Severity severity, string method, string message, Exception ex)
        {
            if (ex != null)
            {
                // Only the exception's message is kept, not its type or stack trace.
                message = message + " | Exception: " + ex.Message;
            }

            // The entry is made outside the lock, as it waits for the UI thread's repaint, and the
            // UI thread reads the list under the same lock.
            var log = new Log(severity, method, message);
            lock (Items)
            {
                // Removal starts only above 2500 entries, so the list peaks at 2501. RemoveAt(0)
                // shifts every later entry down one index.
                if (Items.Count > 2500)
                {
                    Items.RemoveAt(0);
                }

                Items.Add(log);
            }
        }


    }

    public class Log
    {
        public string Message;
        public string Method;
        public Severity Severity;
        public DateTime Time;

        public Log(Severity severity, string method, string message)
        {
            Time = DateTime.Now;
            Severity = severity;
            Method = method;
            Message = message;

            // Invoke waits until the UI thread has run the repaint request. No repaint is
            // requested before the control's handle exists.
            if (LoggingControl.Instance != null && LoggingControl.Instance.IsHandleCreated)
            {
                LoggingControl.Instance?.Invoke(new Action(() => { LoggingControl.Instance.Invalidate(true); }));
            }
        }
    }
}
