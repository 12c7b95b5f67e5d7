/*
 * A modal dialog that asks for a user name and password for a job data workspace and stores them
 * in that workspace's connection property set. The constructor takes the property set from the
 * workspace name, and the Load handler shows those connection details in connectionProperties1.
 * The OK handler writes the typed credentials into the set and closes with DialogResult.OK. The
 * caller then reads the result through PropertySet.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTXUI.Forms;

namespace ESRI.ArcGIS.JTXUI.Forms
{	
	public class promptSDECredentials : System.Windows.Forms.Form
	{
		#region Private Member Variables
		private IPropertySet m_propertySet = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox_username;
        private System.Windows.Forms.TextBox textBox_password;
        private System.ComponentModel.IContainer components;

        #region Constructor
        public promptSDECredentials(IJTXDataWorkspaceName workspaceName)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		    IJTXDataWorkspaceName2 wSpaceName2 = workspaceName as IJTXDataWorkspaceName2;
			// The form keeps this property set for the whole dialog: Load displays it, the OK
			// handler writes into it and PropertySet returns it.
			m_propertySet = wSpaceName2.ConnectionProperties;
		}
		#endregion
		#endregion

		#region Control Events
		#region Form Load Event
		private void promptSDECredentials_Load(object sender, System.EventArgs e)
		{
            connectionProperties1.SetProperties(m_propertySet);
            textBox_username.Focus();
            // Sets the form height to end 30 pixels below the layout table, so the height follows
            // the table after the connection details are filled in.
            this.Height = tableLayoutPanel1.Bottom + 30;
		}
		#endregion
		#region Button-Okay
        private void button_okay_Click(object sender, System.EventArgs e)
        {
            // The credentials are stored under the keys USER and PASSWORD in the same set that
            // PropertySet hands back to the caller.
            m_propertySet.SetProperty("USER", textBox_username.Text);
            m_propertySet.SetProperty("PASSWORD", textBox_password.Text);

            DialogResult = DialogResult.OK;
            this.Close();
        }
		#endregion
		#region Button-Cancel
		private void button_cancel_Click(object sender, System.EventArgs e)
		{
			// Cancel leaves the property set unchanged.
			DialogResult = DialogResult.Cancel;
			this.Close();
		}
		#endregion
		#endregion

		#region Public Properties
		#region PropertySet
		public IPropertySet PropertySet
		{
			get
			{
				return m_propertySet;
			}
		}
		#endregion
		#endregion
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.Button button_okay;
        private ConnectionProperties connectionProperties1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel pnlButtons;
        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(promptSDECredentials));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox_username = new System.Windows.Forms.TextBox();
            this.textBox_password = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_okay = new System.Windows.Forms.Button();
            this.connectionProperties1 = new ESRI.ArcGIS.JTXUI.Forms.ConnectionProperties();

            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label2.Name = "label2";
            // 
            // textBox_username
            // 
            resources.ApplyResources(this.textBox_username, "textBox_username");
            this.textBox_username.Name = "textBox_username";
            this.textBox_username.TextChanged += new System.EventHandler(this.textBox_username_TextChanged);
            // 
            // textBox_password
            // 
            resources.ApplyResources(this.textBox_password, "textBox_password");
            this.textBox_password.Name = "textBox_password";
            this.textBox_password.UseSystemPasswordChar = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.textBox_username);
            this.panel2.Controls.Add(this.label1);
          
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.textBox_password);
            this.panel3.Controls.Add(this.label2);
          
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.pnlButtons, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.connectionProperties1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // pnlButtons
            // 
            resources.ApplyResources(this.pnlButtons, "pnlButtons");
            this.pnlButtons.Controls.Add(this.button_cancel);
            this.pnlButtons.Controls.Add(this.button_okay);
            this.pnlButtons.Name = "pnlButtons";
            // 
            // button_cancel
            // 
            resources.ApplyResources(this.button_cancel, "button_cancel");
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // button_okay
            // 
            resources.ApplyResources(this.button_okay, "button_okay");
            this.button_okay.Name = "button_okay";
            this.button_okay.UseVisualStyleBackColor = true;
            this.button_okay.Click += new System.EventHandler(this.button_okay_Click);
            // 
            // connectionProperties1
            // 
            this.connectionProperties1.Database = "";
            resources.ApplyResources(this.connectionProperties1, "connectionProperties1");
            this.connectionProperties1.Name = "connectionProperties1";
            this.connectionProperties1.Password = null;
            this.connectionProperties1.Service = "";
            this.connectionProperties1.ShowAuthentication = false;
            this.connectionProperties1.ShowVersion = false;
            this.connectionProperties1.UserName = "";
            this.connectionProperties1.Version = "SDE.DEFAULT";
            // 
            // promptSDECredentials
            // 
            this.AcceptButton = this.button_okay;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "promptSDECredentials";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.promptSDECredentials_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
        #endregion

        void textBox_username_TextChanged(object sender, System.EventArgs e)
        {
            // OK is enabled only while the user name is non-empty. An empty password is accepted.
            button_okay.Enabled = (textBox_username.Text.Length > 0);
        }
	}
}
