/*
 * Tests for the broadcast-proxy library: each test builds subjects (register paths, objects,
 * tables, cells, CP variables), attaches them to proxies, links or the notification cache, and
 * checks the lines the server appends to the trace file named by HPBSP_TRACE. Server() reads those
 * lines back, and expectations are built by formatting freshly made subjects, so every assertion
 * relies on subjects built twice comparing and printing alike. The constructor sets the trace
 * variable before any proxy or cache is touched. Dispose clears it and HPBSP_SERVER and deletes
 * the file, so one test's settings do not reach the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Agilent.ChemStation.Util.BspProxyLib;
using Agilent.ChemStation.Util.BspProxyLib.BspTypes;
using Xunit;

namespace DataBrowser.Tests
{
    /// <summary>The library against the stand-in broadcast server, whose trace file shows what it was told.</summary>
    public sealed class BspProxyTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates the empty file at once, so each test instance has its own trace
        /// that exists before the first server call.
        /// </summary>
        private readonly string _trace = Path.GetTempFileName();

        public BspProxyTests()
        {
            // This must happen before any proxy or cache reaches the server, or the server's lines
            // would not land in this test's file.
            Environment.SetEnvironmentVariable("HPBSP_TRACE", _trace);
        }

        public void Dispose()
        {
            // Both variables are process-wide; clearing them keeps the trace path and the "off"
            // server of ServerErrorsComeBackAsTheirCodes from leaking into later tests.
            Environment.SetEnvironmentVariable("HPBSP_TRACE", null);
            Environment.SetEnvironmentVariable("HPBSP_SERVER", null);
            File.Delete(_trace);
        }

        /// <summary>
        /// Every trace line starts with "hpbsp_01: "; dropping it leaves text such as "connect
        /// REG:Run1.ChromRes[1]._TAB.Peak" to compare with a subject's ToString.
        /// </summary>
        private string[] Server() => File.ReadAllLines(_trace).Select(l => l.Substring("hpbsp_01: ".Length)).ToArray();

        private static Subject Table(string name = "Peak")
        {
            var s = new Subject();
            s.reg("Run1.ChromRes").obj(1).tab(name);
            return s;
        }

        /// <summary>
        /// The Area cell of row 2 in the Peak table, so it lies inside Table() with its default
        /// name.
        /// </summary>
        private static Subject Cell()
        {
            var s = new Subject();
            s.reg("Run1.ChromRes").obj(1).tab("Peak").cell(2, "Area");
            return s;
        }

        /// <summary>
        /// The code is only kept in a private field, so it is read by reflection; if the field were
        /// renamed, GetField would return null and GetValue would throw.
        /// </summary>
        private static ErrorCode Code(BspServerException e) =>
            (ErrorCode)typeof(BspServerException).GetField("m_internalErrorCode", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(e);

        [Fact]
        public void SubjectsPrintTheirTextFormsAndTypes()
        {
            var subjects = new List<(Subject, string, uint)>();
            // Runs the builder chain on a new subject and records the text and type value it
            // should then report.
            void Add(Action<Subject> build, string text, uint type)
            {
                var s = new Subject();
                build(s);
                subjects.Add((s, text, type));
            }
            Add(s => s.reg("R"), "REG:R", 0x40000000u);
            Add(s => s.reg("R").obj(1, 3), "REG:R[1:3]", 0x40008000u);
            Add(s => s.reg("R").obj(2).ann(0, 4), "REG:R[2]._ANN[0:4]", 0x4000C000u);
            Add(s => s.reg("R").obj(2).ndr("Inj"), "REG:R[2].Inj", 0x40009000u);
            Add(s => s.reg("R").obj(2).tab("T").hdr("H"), "REG:R[2]._TAB.T.H", 0x40008C00u);
            Add(s => s.reg("R").obj(2).tab("T").row(1, 3), "REG:R[2]._TAB.T[1:3]", 0x40008A00u);
            Add(s => s.reg("R").obj(2).tab("T").col("C"), "REG:R[2]._TAB.T[,C]", 0x40008900u);
            Add(s => s.reg("R").obj(2).tab("T").cell(2, "C"), "REG:R[2]._TAB.T[2,C]", 0x40008B00u);
            // Only the variable's name appears in the text form; the pointer argument does not.
            Add(s => s.cpvar("V", (IntPtr)7), "CP:V", 0x80000000u);

            Assert.All(subjects, t => Assert.Equal((t.Item2, t.Item3), (t.Item1.ToString(), t.Item1.Type)));
            // Equals also accepts the subject's text form as a string.
            Assert.True(Cell().Equals("REG:Run1.ChromRes[1]._TAB.Peak[2,Area]"));
            Assert.Equal(Cell(), Cell());
            Assert.NotEqual(Table(), Cell());
            // For "CP:V" the name comes back as "V", and the string is recognised as a CP
            // variable, not a register.
            Assert.Equal(("V", true, false), (SubjectBase.findCpVarName("CP:V"), SubjectBase.isStringCpVar("CP:V"), SubjectBase.isStringReg("CP:V")));
        }

        [Fact]
        public void ASubjectIsConnectedOnceAndDisconnectedWithTheLastLinkThatHoldsIt()
        {
            var proxy = new BspProxy(IntPtr.Zero);
            {
                var first = new BspLink(Table());
                var second = new BspLink(Table());
                second.AddSubject(Cell());
                proxy.AddLink(first);
                proxy += second;
                // Table() is held by both links but connected only once; += adds a link just as
                // AddLink does.
                Assert.Equal(new[] { "connect " + Table(), "connect " + Cell() }, Server());

                proxy.RemoveLink(first);
                // Removing the first link disconnects nothing, because the second link still holds
                // Table().
                Assert.Equal(2, Server().Length);
                // Taking a subject out of a link already added to the proxy disconnects it once no
                // link holds it.
                second -= Table();
                Assert.Equal("disconnect " + Table(), Server().Last());
                proxy -= second;
                Assert.Equal("disconnect " + Cell(), Server().Last());
                // Once the last link has gone, Link is null.
                Assert.Null(proxy.Link);
            }
            proxy.Dispose();
        }

        [Fact]
        public void SingleLinkModeTakesOneLinkAndDisposeDisconnectsAll()
        {
            // The second argument turns on single-link mode, so the second AddLink neither keeps
            // its link nor connects Cell().
            var proxy = new BspProxy(IntPtr.Zero, true);
            proxy.AddLink(new BspLink(Table()));
            proxy.AddLink(new BspLink(Cell()));
            Assert.Equal(1, proxy.Links.Count);

            proxy.Dispose();
            Assert.Equal(new[] { "connect " + Table(), "disconnect " + Table() }, Server());
            Assert.Equal(0, proxy.Links.Count);
        }

        [Fact]
        public void NotificationsReachTheLinksOfTheWindowsTheyAffectThroughTheRepost()
        {
            // Both proxies sit on the same zero window handle; only the links' subjects decide who
            // is told.
            using (var peaks = new BspProxy(IntPtr.Zero))
            using (var compounds = new BspProxy(IntPtr.Zero))
            {
                var received = new List<string>();
                peaks.AddLink(new BspLink(Table(), (s, e) => received.Add("peaks")));
                compounds.AddLink(new BspLink(Table("Compound"), (s, e) => received.Add("compounds")));

                // The changed cell lies in the Peak table only, so just the first proxy's link
                // should hear of it.
                BspInterop.BspNotifySubject(IntPtr.Zero, Cell(), NotificationType.CHANGED, Cell());
                // Handlers do not run within the notify call; delivery waits for a posted message
                // that DoEvents pumps.
                Assert.Empty(received);
                Application.DoEvents();

                Assert.Equal(new[] { "peaks" }, received);
            }
        }

        [Fact]
        public void TheCacheHoldsNotificationsWhileLockedAndMergesOverlappingOnesOnUnlock()
        {
            var cache = new BspCache();
            cache.Lock();
            cache.Lock();
            cache.BspNotify(NotificationType.CHANGED, Cell().ToString(), "");
            cache.BspNotify(NotificationType.CHANGED, Table().ToString(), "");
            cache.BspNotify(NotificationType.CHANGED, Cell().ToString(), "");
            cache.Unlock();
            Assert.False(File.Exists(_trace) && Server().Length > 0);

            cache.Unlock();
            // the table holds the cells, so one notification of the table stands for all three
            Assert.Equal(new[] { "notify " + Table() }, Server());

            // With the cache unlocked, a notification goes to the server at once.
            cache.BspNotify(NotificationType.CHANGED, Cell().ToString(), "");
            Assert.Equal("notify " + Cell(), Server().Last());

            // a table made and removed in one lock sends nothing; removed and made again, a change
            void Locked(NotificationType older, NotificationType newer)
            {
                cache.Lock();
                cache.BspNotify(older, Table().ToString(), "");
                cache.BspNotify(newer, Table().ToString(), "");
                cache.Unlock();
            }
            // Made and then removed inside one lock cancels out, so the trace stays at two lines.
            Locked(NotificationType.BASE, NotificationType.REMOVED);
            Assert.Equal(2, Server().Length);
            Locked(NotificationType.REMOVED, NotificationType.BASE);
            Assert.Equal(new[] { "notify " + Table(), "notify " + Cell(), "notify " + Table() }, Server());
        }

        [Fact]
        public void ServerErrorsComeBackAsTheirCodes()
        {
            using (var proxy = new BspProxy(IntPtr.Zero))
            {
                var cpVar = new Subject();
                cpVar.cpvar("_DataFile");
                // Connecting a CP variable subject makes the server fail, and the exception
                // carries the server's code 99.
                Assert.Equal((ErrorCode)99, Code(Assert.Throws<BspServerException>(() => proxy.AddLink(new BspLink(cpVar)))));

                // With the server set to "off", new proxies and the cache both get access denied.
                Environment.SetEnvironmentVariable("HPBSP_SERVER", "off");
                var e = Assert.Throws<BspServerException>(() => new BspProxy(IntPtr.Zero).AddLink(new BspLink(Table())));
                Assert.Equal(ErrorCode.ERR_SDC_ACCESS_DENIED, Code(e));
                Assert.Equal(ErrorCode.ERR_SDC_ACCESS_DENIED, Code(Assert.Throws<BspServerException>(() => new BspCache().BspNotify(NotificationType.CHANGED, "ALL", ""))));
            }
        }
    }
}
