/*
 * Sets up three subjects (a table, one cell of that table, and a CP variable), links each to a
 * handler that prints its own name, and registers the links with a proxy. It then sends changes
 * through a BspCache: first one, then three inside a Lock/Unlock pair. After each send,
 * Application.DoEvents pumps this thread's messages so the handlers can run before the next step.
 * The links are removed before the using block disposes the proxy.
 */
using System;
using System.Windows.Forms;
using Agilent.ChemStation.Util.BspProxyLib;
using Agilent.ChemStation.Util.BspProxyLib.BspTypes;

namespace BspExample
{
    /// <summary>
    /// The host's part: links subjects to a proxy on this window thread and sends notifications
    /// through a BspCache, one directly and several under Lock/Unlock, which merge.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // the stand-in server prints what it connects, disconnects and is told
            Environment.SetEnvironmentVariable("HPBSP_TRACE", "-");
            using (var proxy = new BspProxy(IntPtr.Zero))
            {
                var table = new Subject();
                table.reg("Run1.ChromRes").obj(1).tab("Peak");
                var cell = new Subject();
                cell.reg("Run1.ChromRes").obj(1).tab("Peak").cell(2, "Area");
                var cpVar = new Subject();
                cpVar.cpvar("_DataFile", (IntPtr)0x1234);

                var tableLink = new BspLink(table, Received("table link"));
                var cellLink = new BspLink(cell, Received("cell link"));
                var cpLink = new BspLink(cpVar, Received("CP variable link"));
                // The cell link also takes the whole table as a subject, so a change notified for
                // the table concerns it as well as the table link.
                cellLink.AddSubject(table);
                proxy.AddLink(tableLink);
                proxy.AddLink(cellLink);
                proxy.AddLink(cpLink);

                var cache = new BspCache();
                Console.WriteLine("one notification, directly:");
                cache.BspNotify(NotificationType.CHANGED, cell.ToString(), "");
                Application.DoEvents();

                Console.WriteLine("three notifications under Lock, merged on Unlock:");
                cache.Lock();
                cache.BspNotify(NotificationType.CHANGED, cell.ToString(), "");
                cache.BspNotify(NotificationType.CHANGED, table.ToString(), "");
                cache.BspNotify(NotificationType.CHANGED, cell.ToString(), "");
                cache.Unlock();
                Application.DoEvents();

                proxy.RemoveLink(cellLink);
                proxy.RemoveLink(tableLink);
                proxy.RemoveLink(cpLink);
            }
        }

        /// <summary>
        /// Makes one handler per link that prints the link's name and the changed subject; when the
        /// event carries no subject, it prints the fallback text instead of failing on null.
        /// </summary>
        private static BspLink.BspLinkHandler Received(string name) => (sender, e) =>
            Console.WriteLine($"{name} received a change of {e.MySubject?.ToString() ?? "(subject unset: 64-bit process)"}");
    }
}
