/*
 * Shows the jobs of a given set and returns the one chosen. The constructor resets the set and
 * walks it with Next, adding one row per job with the ID boxed in the row's Tag, and JobID reads
 * that Tag back. OK and Cancel close through their DialogResult, and a double-click closes with OK
 * only when a row is selected.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTXUI.Properties;

namespace ESRI.ArcGIS.JTXUI
{
    /// <summary>
    /// Lists the jobs it is given and lets the user choose one. The first job is chosen at the
    /// start; JobID is the chosen job's ID after OK and -1 otherwise.
    /// </summary>
    public class promptSelectedJobs : Form
    {
        private System.Windows.Forms.Label label_prompt;
        private System.Windows.Forms.ListView listView_jobs;
        private System.Windows.Forms.Button button_okay;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

        public promptSelectedJobs(IJTXJobSet ipJobs)
        {
            InitializeComponent();

            // Reset rewinds the set, so every job is listed even if the caller has already
            // advanced it.
            ipJobs.Reset();
            for (IJTXJob ipJob = ipJobs.Next(); ipJob != null; ipJob = ipJobs.Next())
            {
                ListViewItem item = new ListViewItem(new string[] { ipJob.ID.ToString(), ipJob.Name });
                item.Tag = ipJob.ID;
                listView_jobs.Items.Add(item);
            }
            if (listView_jobs.Items.Count > 0)
            {
                listView_jobs.Items[0].Selected = true;
            }
        }

        /// <summary>
        /// The chosen job's ID, or -1 when the dialog was cancelled or no job is chosen.
        /// </summary>
        public int JobID
        {
            get
            {
                if (DialogResult != DialogResult.OK || listView_jobs.SelectedItems.Count == 0)
                {
                    return -1;
                }
                // Tag was set to the int ID, so this cast unboxes it without parsing the row text.
                return (int)listView_jobs.SelectedItems[0].Tag;
            }
        }

        private void InitializeComponent()
        {
            this.label_prompt = new System.Windows.Forms.Label();
            this.listView_jobs = new System.Windows.Forms.ListView();
            this.button_okay = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_prompt
            // 
            this.label_prompt.Dock = System.Windows.Forms.DockStyle.Top;
            this.label_prompt.Padding = new System.Windows.Forms.Padding(4);
            this.label_prompt.Size = new System.Drawing.Size(360, 24);
            this.label_prompt.Text = Resources.SelectJobLabel;
            // 
            // listView_jobs
            // 
            this.listView_jobs.Columns.Add(Resources.DelConfJobIDColumnName, 60);
            this.listView_jobs.Columns.Add(Resources.DelConfJobNameColumnName, 280);
            this.listView_jobs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView_jobs.FullRowSelect = true;
            this.listView_jobs.HideSelection = false;
            this.listView_jobs.MultiSelect = false;
            this.listView_jobs.View = System.Windows.Forms.View.Details;
            this.listView_jobs.DoubleClick += new System.EventHandler(this.listView_jobs_DoubleClick);
            // 
            // button_okay
            // 
            this.button_okay.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_okay.Text = Resources.OK;
            // 
            // button_cancel
            // 
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Text = Resources.Cancel;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.button_cancel);
            this.flowLayoutPanel1.Controls.Add(this.button_okay);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Size = new System.Drawing.Size(360, 32);
            // 
            // promptSelectedJobs
            // 
            this.AcceptButton = this.button_okay;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(360, 200);
            this.Controls.Add(this.listView_jobs);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.label_prompt);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Resources.SelectJobTitle;
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void listView_jobs_DoubleClick(object sender, EventArgs e)
        {
            if (listView_jobs.SelectedItems.Count > 0)
            {
                DialogResult = DialogResult.OK;
            }
        }
    }
}
