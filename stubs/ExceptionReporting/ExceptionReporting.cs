// Stand-in for the ExceptionReporter library, which no registry serves here: a modal dialog
// that shows the title, the message and the exception, with the members the project calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ExceptionReporting
{
    public class ExceptionReporter
    {
        public ExceptionReportConfig Config { get; } = new ExceptionReportConfig();

        public void Show(string message, Exception exception)
        {
            using (var form = new Form())
            {
                form.Text = Config.TitleText;
                form.ClientSize = new Size(560, 320);
                form.StartPosition = FormStartPosition.CenterScreen;
                var ok = new Button { Text = "Close", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                var text = new TextBox
                {
                    Multiline = true,
                    ReadOnly = true,
                    ScrollBars = ScrollBars.Both,
                    Dock = DockStyle.Fill,
                    Text = message + Environment.NewLine + Environment.NewLine + exception
                };
                form.Controls.Add(text);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                form.ShowDialog();
            }
        }
    }

    public class ExceptionReportConfig
    {
        public string TitleText { get; set; }
    }
}
