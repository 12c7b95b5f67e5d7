using System;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;
using ESRI.ArcGIS.JTXUI.Properties;

namespace ESRI.ArcGIS.JTXUI
{
    /// <summary>
    /// Read-only dialog showing one hold: type, comment, hold date, held by, release date,
    /// released by and release comment (the release fields are empty while the hold is active).
    /// Dates are shown in local time (they are stored as UTC).
    /// </summary>
    public class promptViewJobHold : Form
    {
        private IJTXJobHold m_ipHold;

        public promptViewJobHold(IJTXJobHold ipHold)
        {
            m_ipHold = ipHold;
            InitializeComponent();
        }

        /// <summary>
        /// A user's full name, or the login when no full name is known.
        /// </summary>
        private static string UserName(string strUser)
        {
            string strFullName = string.IsNullOrEmpty(strUser) ? null : ConfigurationCache.GetFullnameFromUsername(strUser);
            return string.IsNullOrEmpty(strFullName) ? strUser : strFullName;
        }

        private void InitializeComponent()
        {
            bool bReleased = !string.IsNullOrEmpty(m_ipHold.ReleasedBy);
            string[] captions = { Resources.HoldsTypeCol, Resources.HoldsCommentCol, Resources.HoldsHoldDateCol, Resources.HoldHeldBy,
                                  Resources.HoldReleaseDate, Resources.HoldsReleasedByCol, Resources.HoldReleaseComment };
            string[] values = { (m_ipHold.Type != null) ? m_ipHold.Type.Name : "", m_ipHold.HoldComments,
                                DateTime.SpecifyKind(m_ipHold.HoldDate, DateTimeKind.Utc).ToLocalTime().ToString(), UserName(m_ipHold.HeldBy),
                                bReleased ? DateTime.SpecifyKind(m_ipHold.ReleaseDate, DateTimeKind.Utc).ToLocalTime().ToString() : "",
                                bReleased ? UserName(m_ipHold.ReleasedBy) : "", bReleased ? m_ipHold.ReleaseComments : "" };
            int y = 12;
            for (int i = 0; i < captions.Length; i++)
            {
                // The two comments get several lines.
                bool bMultiline = (i == 1 || i == 6);
                this.Controls.Add(new Label { Text = captions[i], Location = new Point(12, y + 3), AutoSize = true });
                TextBox textBox = new TextBox { ReadOnly = true, Multiline = bMultiline, Text = values[i], Location = new Point(120, y),
                                                Size = new Size(260, bMultiline ? 60 : 20), ScrollBars = bMultiline ? ScrollBars.Vertical : ScrollBars.None };
                this.Controls.Add(textBox);
                y += textBox.Height + 8;
            }
            Button button_close = new Button { Text = Resources.Close, Location = new Point(305, y + 4), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            this.Controls.Add(button_close);
            this.Text = string.Format(Resources.ViewHoldTitle, m_ipHold.ID);
            this.ClientSize = new Size(392, y + 39);
            this.AcceptButton = button_close;
            this.CancelButton = button_close;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
        }
    }
}
