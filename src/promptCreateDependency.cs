/*
 * Builds a job dependency from a dialog in which the user types the ID of the job to wait on and
 * picks what to wait for. A typed job ID resolves m_ipDepJob. That change, or a switch of radio
 * button, calls FillValues, which rebuilds the value list and decides whether OK is enabled. The
 * OK handler reads the held job's current steps, the chosen job and the selected ValueItem's ID
 * into a new dependency and stores it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;

namespace ESRI.ArcGIS.JTXUI
{
    /// <summary>
    /// Asks which job the given job depends on and what it waits for: a step of that job's
    /// workflow, a stage or a status. OK creates the dependency, holding the job at its current
    /// step (at its current stage when its workflow has no steps), and closes the dialog with
    /// DialogResult.OK; NewDependency is then the stored dependency.
    /// </summary>
    public class promptCreateDependency : Form
    {
        private IJTXDatabase m_ipDatabase = null;
        private IJTXJob m_ipJob = null;
        /// <summary>
        /// The job waited on. It is null while the typed text is not a number, names the held job
        /// itself, or the lookup returns no job.
        /// </summary>
        private IJTXJob m_ipDepJob = null;
        private IJTXJobDependency m_ipNewDependency = null;

        private System.Windows.Forms.Label label_jobID;
        private System.Windows.Forms.TextBox textBox_jobID;
        private System.Windows.Forms.Label label_jobName;
        private System.Windows.Forms.Label label_waitsFor;
        private System.Windows.Forms.RadioButton radioButton_step;
        private System.Windows.Forms.RadioButton radioButton_stage;
        private System.Windows.Forms.RadioButton radioButton_status;
        private System.Windows.Forms.ComboBox comboBox_value;
        private System.Windows.Forms.Button button_okay;
        private System.Windows.Forms.Button button_cancel;

        public promptCreateDependency(IJTXDatabase ipDatabase, IJTXJob ipJob)
        {
            // The controls must exist before FillValues touches them. With no job typed yet, the
            // first fill leaves OK disabled.
            InitializeComponent();
            m_ipDatabase = ipDatabase;
            m_ipJob = ipJob;
            FillValues();
        }

        /// <summary>
        /// The dependency created by OK, or null.
        /// </summary>
        public IJTXJobDependency NewDependency
        {
            get { return m_ipNewDependency; }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(promptCreateDependency));
            this.label_jobID = new System.Windows.Forms.Label();
            this.textBox_jobID = new System.Windows.Forms.TextBox();
            this.label_jobName = new System.Windows.Forms.Label();
            this.label_waitsFor = new System.Windows.Forms.Label();
            this.radioButton_step = new System.Windows.Forms.RadioButton();
            this.radioButton_stage = new System.Windows.Forms.RadioButton();
            this.radioButton_status = new System.Windows.Forms.RadioButton();
            this.comboBox_value = new System.Windows.Forms.ComboBox();
            this.button_okay = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            resources.ApplyResources(this.label_jobID, "label_jobID");
            this.label_jobID.Name = "label_jobID";
            resources.ApplyResources(this.textBox_jobID, "textBox_jobID");
            this.textBox_jobID.Name = "textBox_jobID";
            this.textBox_jobID.TextChanged += new System.EventHandler(this.textBox_jobID_TextChanged);
            resources.ApplyResources(this.label_jobName, "label_jobName");
            this.label_jobName.AutoEllipsis = true;
            this.label_jobName.Name = "label_jobName";
            resources.ApplyResources(this.label_waitsFor, "label_waitsFor");
            this.label_waitsFor.Name = "label_waitsFor";
            resources.ApplyResources(this.radioButton_step, "radioButton_step");
            this.radioButton_step.Checked = true;
            this.radioButton_step.Name = "radioButton_step";
            this.radioButton_step.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            resources.ApplyResources(this.radioButton_stage, "radioButton_stage");
            this.radioButton_stage.Name = "radioButton_stage";
            this.radioButton_stage.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            resources.ApplyResources(this.radioButton_status, "radioButton_status");
            this.radioButton_status.Name = "radioButton_status";
            this.radioButton_status.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            resources.ApplyResources(this.comboBox_value, "comboBox_value");
            this.comboBox_value.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_value.Name = "comboBox_value";
            resources.ApplyResources(this.button_okay, "button_okay");
            this.button_okay.Name = "button_okay";
            this.button_okay.UseVisualStyleBackColor = true;
            this.button_okay.Click += new System.EventHandler(this.button_okay_Click);
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.button_cancel, "button_cancel");
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.AcceptButton = this.button_okay;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.Controls.Add(this.label_jobID);
            this.Controls.Add(this.textBox_jobID);
            this.Controls.Add(this.label_jobName);
            this.Controls.Add(this.label_waitsFor);
            this.Controls.Add(this.radioButton_step);
            this.Controls.Add(this.radioButton_stage);
            this.Controls.Add(this.radioButton_status);
            this.Controls.Add(this.comboBox_value);
            this.Controls.Add(this.button_okay);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "promptCreateDependency";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Takes the typed ID when it names another job that exists.
        /// </summary>
        private void textBox_jobID_TextChanged(object sender, EventArgs e)
        {
            int jobID;
            // Comparing with m_ipJob.ID keeps a job from depending on itself: typing its own ID
            // clears the choice, as an unknown ID would.
            m_ipDepJob = int.TryParse(textBox_jobID.Text, out jobID) && jobID != m_ipJob.ID ? m_ipDatabase.JobManager.GetJob(jobID) : null;
            label_jobName.Text = m_ipDepJob == null ? "" : m_ipDepJob.Name;
            FillValues();
        }

        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            FillValues();
        }

        /// <summary>
        /// Lists the steps of the chosen job's workflow, the stages or the statuses; OK is enabled
        /// once a job and a value are chosen.
        /// </summary>
        private void FillValues()
        {
            // Cleared on every call, so a switch of job or kind never mixes old values with new
            // ones.
            comboBox_value.Items.Clear();
            if (radioButton_step.Checked && m_ipDepJob != null)
            {
                IJTXWorkflowConfiguration ipWorkflow = m_ipDepJob as IJTXWorkflowConfiguration;
                // Each entry pairs the step ID, stored later as DepOnValue, with the name of its
                // step type.
                foreach (int stepID in ipWorkflow.GetAllSteps())
                    comboBox_value.Items.Add(new ValueItem(stepID, ((IJTXStepType)ipWorkflow.GetStep(stepID)).Name));
            }
            else if (radioButton_stage.Checked)
            {
                // Stage values are one-based: STAGES[0] becomes ID 1 and STAGES[2] becomes ID 3.
                for (int i = 0; i < Constants.STAGES.Length; i++)
                    comboBox_value.Items.Add(new ValueItem(i + 1, Constants.STAGES[i]));
            }
            else if (radioButton_status.Checked)
            {
                foreach (KeyValuePair<int, IJTXStatus> status in ConfigurationCache.GetDatabaseStatuses())
                    comboBox_value.Items.Add(new ValueItem(status.Key, status.Value.Name));
            }
            if (comboBox_value.Items.Count > 0)
                comboBox_value.SelectedIndex = 0;
            // Stages and statuses are listed even before a job is chosen, but OK stays disabled
            // until both a job and a value exist.
            button_okay.Enabled = m_ipDepJob != null && comboBox_value.SelectedItem != null;
        }

        private void button_okay_Click(object sender, EventArgs e)
        {
            try
            {
                IJTXJobDependency ipDep = (m_ipDatabase.JobManager as IJTXJobDependencies).CreateDependency(m_ipJob.ID);
                int[] currentSteps = (m_ipJob as IJTXWorkflowExecution).GetCurrentSteps();
                if (currentSteps.Length > 0)
                {
                    ipDep.HeldOnType = jtxDependencyType.jtxDependencyTypeStep;
                    // When several steps are current, only the first one holds the job.
                    ipDep.HeldOnValue = currentSteps[0];
                }
                else
                {
                    ipDep.HeldOnType = jtxDependencyType.jtxDependencyTypeStage;
                    ipDep.HeldOnValue = (int)m_ipJob.Stage;
                }
                ipDep.DepJobID = m_ipDepJob.ID;
                // The kind is read from the radio buttons at click time, which match the list
                // FillValues last built.
                ipDep.DepOnType = radioButton_step.Checked ? jtxDependencyType.jtxDependencyTypeStep
                    : radioButton_stage.Checked ? jtxDependencyType.jtxDependencyTypeStage : jtxDependencyType.jtxDependencyTypeStatus;
                ipDep.DepOnValue = ((ValueItem)comboBox_value.SelectedItem).ID;
                ipDep.Store();

                // Set only after Store succeeds, so a failure leaves NewDependency null and the
                // dialog open. Setting DialogResult closes the modal dialog.
                m_ipNewDependency = ipDep;
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // The dialog stays open so the choice can be changed.
                MessageBox.Show(this, ex.Message, Properties.Resources.DependencyError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A step, stage or status in the value list.
        /// </summary>
        private class ValueItem
        {
            /// <summary>
            /// The value stored as DepOnValue; ToString gives the text the combo box shows.
            /// </summary>
            public readonly int ID;
            private readonly string m_name;

            public ValueItem(int id, string name)
            {
                ID = id;
                m_name = name;
            }

            public override string ToString()
            {
                return m_name;
            }
        }
    }
}
