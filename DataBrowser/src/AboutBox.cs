using System.Drawing;
using System.Windows.Forms;

namespace DataBrowser
{
    /// <summary>
    /// Product name, version and licence state. No licence can be had for this copy, so it counts
    /// as expired: a load lists at most five runs and the box shows at start-up.
    /// </summary>
    public class AboutBox : Form
    {
        public static bool Expired => true;

        public static string LicText => "Not licensed";

        public AboutBox()
        {
            Text = "About " + Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(320, 120);
            var label = new Label
            {
                Text = Application.ProductName + "\nVersion " + Application.ProductVersion + "\n\n" + LicText,
                Location = new Point(12, 12),
                Size = new Size(296, 64)
            };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(233, 85) };
            Controls.Add(label);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public static void ShowAboutDialog(IWin32Window owner)
        {
            using (var box = new AboutBox())
                box.ShowDialog(owner);
        }
    }
}
