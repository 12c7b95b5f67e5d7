/*
 * Puts a hold on one job: the constructor lists the configured hold types by name, in their set
 * order, and OK looks up the type at the chosen list index in that same set, so list positions and
 * set indexes must stay aligned. A COMException from adding or storing the hold is shown in a
 * message box, and the dialog stays open.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTXUI.Properties;

namespace ESRI.ArcGIS.JTXUI
{
    /// <summary>
    /// Dialog that puts a hold on a job: the user picks one of the database's hold types and writes
    /// a comment. OK adds the hold to the job, stores it and keeps it in <see cref="JobHold"/>; a
    /// failed add shows the error and leaves the dialog open.
    /// </summary>
    public class promptCreateHold : Form
    {
        private IJTXJob m_ipJob;
        private IJTXHoldTypeSet m_ipHoldTypes;
        private IJTXJobHold m_ipJobHold = null;

        private ComboBox comboBox_holdType;
        private TextBox textBox_comment;
        private Button button_okay;
        private Button button_cancel;

        public promptCreateHold(IJTXDatabase ipDatabase, IJTXJob ipJob)
        {
            InitializeComponent();
            m_ipJob = ipJob;
            m_ipHoldTypes = ipDatabase.ConfigurationManager.HoldTypes;
            for (int i = 0; i < m_ipHoldTypes.Count; i++)
                comboBox_holdType.Items.Add(m_ipHoldTypes[i].Name);
            if (comboBox_holdType.Items.Count > 0)
                comboBox_holdType.SelectedIndex = 0;
            // With no hold types nothing is selected and SelectedIndex is -1, so OK is disabled
            // instead of letting the click index the set with -1.
            button_okay.Enabled = (comboBox_holdType.Items.Count > 0);
        }

        /// <summary>
        /// The hold added on OK (active, with its type); null until then.
        /// </summary>
        public IJTXJobHold JobHold
        {
            get { return m_ipJobHold; }
        }

        private void InitializeComponent()
        {
            Label label_type = new Label { Text = Resources.HoldsTypeCol, Location = new Point(12, 15), AutoSize = true };
            Label label_comment = new Label { Text = Resources.HoldsCommentCol, Location = new Point(12, 45), AutoSize = true };
            this.comboBox_holdType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(100, 12), Size = new Size(248, 21) };
            this.textBox_comment = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Location = new Point(100, 42), Size = new Size(248, 100) };
            this.button_okay = new Button { Text = Resources.OK, Location = new Point(192, 154), Size = new Size(75, 23) };
            this.button_cancel = new Button { Text = Resources.Cancel, Location = new Point(273, 154), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            this.button_okay.Click += new EventHandler(this.button_okay_Click);

            this.Controls.AddRange(new Control[] { label_type, this.comboBox_holdType, label_comment, this.textBox_comment, this.button_okay, this.button_cancel });
            this.Text = Resources.CreateHoldTitle;
            this.ClientSize = new Size(360, 189);
            this.AcceptButton = this.button_okay;
            this.CancelButton = this.button_cancel;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
        }

        private void button_okay_Click(object sender, EventArgs e)
        {
            try
            {
                IJTXJobHold ipHold = ((IJTXJobHolds)m_ipJob).AddHold(m_ipHoldTypes[comboBox_holdType.SelectedIndex], textBox_comment.Text);
                ipHold.Store();
                // The hold is kept for JobHold only after Store returns, so a failure in AddHold
                // or Store leaves JobHold null.
                m_ipJobHold = ipHold;
                this.DialogResult = DialogResult.OK;
            }
            catch (COMException ex)
            {
                MessageBox.Show(this, ex.Message, Resources.HoldError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
