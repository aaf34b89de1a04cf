// Stand-in for the workstation's WinSDKLib (namespace Agilent.ChemStation.Util.WinSDKLib), which no
// registry serves: a message window of its own and PostMessage, with the members the project calls.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Agilent.ChemStation.Util.WinSDKLib
{
    /// <summary>Window message numbers; any integral value converts to it.</summary>
    public enum WindowsMessages : uint
    {
    }

    /// <summary>
    /// A hidden window that hands each message to OnMessage; a message the handler returns false
    /// for goes to the default handling.
    /// </summary>
    public class MessageWindow : Control
    {
        public delegate bool OnMessageHandler(ref Message m);

        public event OnMessageHandler OnMessage;

        internal static readonly Dictionary<IntPtr, MessageWindow> Windows = new Dictionary<IntPtr, MessageWindow>();

        public MessageWindow()
        {
            CreateHandle();
            lock (Windows)
                Windows[Handle] = this;
        }

        internal void Dispatch(ref Message m)
        {
            WndProc(ref m);
        }

        protected override void WndProc(ref Message m)
        {
            var handler = OnMessage;
            if (handler == null || !handler(ref m))
                base.WndProc(ref m);
        }

        protected override void Dispose(bool disposing)
        {
            lock (Windows)
                Windows.Remove(Handle);
            base.Dispose(disposing);
        }
    }

    public static class WinSDK
    {
        /// <summary>
        /// Queues the message for the window's own thread and returns at once; false when no
        /// message window has that handle.
        /// </summary>
        public static bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            MessageWindow window;
            lock (MessageWindow.Windows)
                if (!MessageWindow.Windows.TryGetValue(hWnd, out window))
                    return false;
            window.BeginInvoke(new MethodInvoker(() =>
            {
                var m = Message.Create(hWnd, msg, wParam, lParam);
                window.Dispatch(ref m);
            }));
            return true;
        }
    }
}
