/*
 * Adds Windows Forms helpers: restoring a minimized form through the Win32 ShowWindow call,
 * finding the innermost active control, and mapping a window handle back to its Form. The methods
 * share no state.
 */
using System;
using System.Windows.Forms;

namespace DataBrowser.Extensions
{
    public static class FormExtensions
    {
        private const uint SW_RESTORE = 9;

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(IntPtr hWnd, uint Msg);

        public static void Restore(this Form form)
        {
            if (form.WindowState == FormWindowState.Minimized)
            {
                ShowWindow(form.Handle, SW_RESTORE);
            }
        }

        public static Control FindFocusedControl(this Form form)
        {
            var control = form.ActiveControl;
            // Each nested container hands focus to its own active control, so the loop descends
            // until it reaches a control that is not a container.
            var container = control as IContainerControl;
            while (container != null)
            {
                control = container.ActiveControl;
                container = control as IContainerControl;
            }
            return control;
        }

        public static Form GetForm(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            return Control.FromHandle(handle) as Form;
        }
    }
}
