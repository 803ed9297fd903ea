using System.Drawing;
using System.Windows.Forms;
using RalviLor.Classes;

namespace RalviLor.View
{
    /// <summary>
    /// Shown while the program starts.
    /// </summary>
    public class Splash_Screen : Form
    {
        public Splash_Screen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 160);
            BackColor = Color.FromArgb(31, 58, 110);
            Label objLabel = new Label();
            objLabel.Dock = DockStyle.Fill;
            objLabel.TextAlign = ContentAlignment.MiddleCenter;
            objLabel.ForeColor = Color.White;
            objLabel.Font = new Font("Tahoma", 14F, FontStyle.Bold);
            objLabel.Text = MessageClass.strAppName + "\n" + MessageClass.strAppVersion;
            Controls.Add(objLabel);
        }

        /// <summary>
        /// The caller blocks while the splash is up, so it paints itself as soon as it shows.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            base.SetVisibleCore(value);
            if (value)
            {
                Application.DoEvents();
                Refresh();
            }
        }
    }
}
