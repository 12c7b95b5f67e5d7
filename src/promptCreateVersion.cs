/*
 * Dialog that asks for a version name. Callers preset or read the name through VersionName and
 * check DialogResult, which each button handler sets before closing.
 */
using System;
using System.Windows.Forms;

namespace ESRI.ArcGIS.JTXUI
{
    public partial class promptCreateVersion : Form
    {
        public promptCreateVersion()
        {
            InitializeComponent();
        }

        public string VersionName
        {
            get { return textBox_versionName.Text; }
            set { textBox_versionName.Text = value; }
        }

        private void button_okay_Click(object sender, EventArgs e)
        {
            // The OK button has no DialogResult of its own, so this line is what reports
            // acceptance, including when Enter triggers it as the AcceptButton.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }
    }
}
