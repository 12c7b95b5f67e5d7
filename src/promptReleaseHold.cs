/*
 * Dialog that releases one hold on a job. OK writes the typed comment onto the hold, stores the
 * hold, and releases it through the job's hold collection; the dialog closes only if all three
 * steps succeed.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTXUI
{
    public partial class promptReleaseHold : Form
    {
        private IJTXJobHolds m_ipHolds = null;
        private IJTXJobHold m_ipHold = null;

        public promptReleaseHold(IJTXJobHolds ipHolds, IJTXJobHold ipHold)
        {
            InitializeComponent();
            m_ipHolds = ipHolds;
            m_ipHold = ipHold;
        }

        private void button_okay_Click(object sender, EventArgs e)
        {
            try
            {
                // The comment is stored before the release so the released hold carries it. A COM
                // failure at any step clears the comment again and returns early, which keeps the
                // dialog open for another try.
                m_ipHold.ReleaseComments = textBox_releaseComment.Text;
                m_ipHold.Store();
                m_ipHolds.ReleaseHold(m_ipHold);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                m_ipHold.ReleaseComments = "";
                // One specific COM error code gets a message from resources; any other code shows
                // the exception's own text.
                if (ex.ErrorCode == -2147216083)
                {
                    MessageBox.Show(this, Properties.Resources.MsgInvalidColumn, "Hold Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show(this, ex.Message, Properties.Resources.HoldError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return;
            }
            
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
