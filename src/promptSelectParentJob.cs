/*
 * Lets the user choose a parent for a job: the constructor lists every job the database returns
 * except the job itself and preselects the row whose ID equals the job's ParentJob. OK or a
 * double-click copies the selected row's ID text into ParentJobID and closes with OK. With no row
 * selected, OK does nothing and the dialog stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTXUI
{
	/// <summary>
	/// Lists the jobs other than the given one, its parent selected; OK with a job chosen returns that
	/// job's ID in ParentJobID. Cancel leaves ParentJobID empty.
	/// </summary>
	public class promptSelectParentJob : Form
	{
		private readonly ListView m_jobList = new ListView();
		private string m_strParentJobID = "";

		public promptSelectParentJob(IJTXDatabase ipDatabase, IJTXJob ipJob)
		{
			Text = Properties.Resources.SelectParentJob;
			ClientSize = new Size(420, 300);
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;

			m_jobList.View = View.Details;
			m_jobList.FullRowSelect = true;
			m_jobList.MultiSelect = false;
			// With HideSelection off, the preselected parent stays highlighted before the list
			// gets focus.
			m_jobList.HideSelection = false;
			m_jobList.Dock = DockStyle.Fill;
			m_jobList.Columns.Add(Properties.Resources.DelConfJobIDColumnName, 70);
			m_jobList.Columns.Add(Properties.Resources.DelConfJobNameColumnName, 320);
			// A double-click runs the same handler as OK, so it also closes the dialog only when
			// exactly one row is selected.
			m_jobList.DoubleClick += new EventHandler(button_okay_Click);
			IJTXJobSet ipJobs = ipDatabase.JobManager.GetAllJobs();
			for (IJTXJob ipOther = ipJobs.Next(); ipOther != null; ipOther = ipJobs.Next())
			{
				// ipJob may be null; then no job is skipped and no row is preselected.
				if (ipJob != null && ipOther.ID == ipJob.ID)
					continue;
				ListViewItem item = m_jobList.Items.Add(ipOther.ID.ToString());
				item.SubItems.Add(ipOther.Name);
				item.Selected = ipJob != null && ipOther.ID == ipJob.ParentJob;
			}

			Button button_okay = new Button { Text = Properties.Resources.OK };
			Button button_cancel = new Button { Text = Properties.Resources.Cancel, DialogResult = DialogResult.Cancel };
			button_okay.Click += new EventHandler(button_okay_Click);
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			buttons.Controls.Add(button_cancel);
			buttons.Controls.Add(button_okay);
			Controls.Add(m_jobList);
			Controls.Add(buttons);
			AcceptButton = button_okay;
			CancelButton = button_cancel;
		}

		/// <summary>
		/// The chosen job's ID; empty until OK is pressed with a job selected.
		/// </summary>
		public string ParentJobID
		{
			get { return m_strParentJobID; }
		}

		private void button_okay_Click(object sender, EventArgs e)
		{
			if (m_jobList.SelectedItems.Count == 1)
			{
				// The ID is taken from the item's text, the job ID as a decimal string, not as an
				// int.
				m_strParentJobID = m_jobList.SelectedItems[0].Text;
				DialogResult = DialogResult.OK;
			}
		}
	}
}
