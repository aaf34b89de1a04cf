// Stand-in for the workstation's WinSDKLib (namespace Agilent.ChemStation.Util.WinSDKLib), which no
// registry serves: a message window of its own and PostMessage, with the members the project calls.
// It registers its windows with the native stand-ins (stubs/native), so that their SendMessage and
// IsWindow reach a MessageWindow.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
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

        private delegate IntPtr SendCallback(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);
        private delegate int IsWindowCallback(IntPtr hwnd);

        private static readonly SendCallback Send = SendToWindow;
        private static readonly IsWindowCallback IsWindow = hwnd => Find(hwnd) != null ? 1 : 0;

        [DllImport("user32.dll")]
        private static extern void StandInRegisterWindowCallbacks(SendCallback send, IsWindowCallback isWindow);

        static MessageWindow()
        {
            try
            {
                StandInRegisterWindowCallbacks(Send, IsWindow);
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
        }

        internal static MessageWindow Find(IntPtr hwnd)
        {
            lock (Windows)
                return Windows.TryGetValue(hwnd, out var window) ? window : null;
        }

        /// <summary>As SendMessage: handled on the window's own thread, and the caller waits for the result.</summary>
        private static IntPtr SendToWindow(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            var window = Find(hwnd);
            if (window == null)
                return IntPtr.Zero;
            Func<IntPtr> dispatch = () =>
            {
                var m = Message.Create(hwnd, msg, wParam, lParam);
                window.Dispatch(ref m);
                return m.Result;
            };
            return window.InvokeRequired ? (IntPtr)window.Invoke(dispatch) : dispatch();
        }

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
            var window = MessageWindow.Find(hWnd);
            if (window == null)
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
