/*
 * Builds a fixed-size modal prompt in code, and the caller reads the chosen storage kind and URL
 * after the prompt closes. The link option starts checked. UpdateControls lets the URL box be used
 * only while the URL option is checked, and keeps OK disabled until that option has a non-blank
 * URL.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ESRI.ArcGIS.JTX;

namespace ESRI.ArcGIS.JTXUI.Forms
{
	/// <summary>
	/// Asks how a new attachment is kept: as a linked file, as a URL (typed in the prompt) or
	/// embedded in the database. OK needs a URL when the URL kind is chosen.
	/// </summary>
	public class promptAddAttachment : Form
	{
		private RadioButton radioButton_link;
		private RadioButton radioButton_url;
		private RadioButton radioButton_embed;
		private TextBox textBox_url;
		private Button button_okay;
		private Button button_cancel;

		public promptAddAttachment()
		{
			radioButton_link = NewRadioButton(Properties.Resources.AsLink, 12);
			radioButton_url = NewRadioButton(Properties.Resources.AsURL, 36);
			radioButton_embed = NewRadioButton(Properties.Resources.InDB, 88);
			// Link starts checked, which matches the disabled URL box below, so UpdateControls
			// does not need to run before the first change.
			radioButton_link.Checked = true;
			textBox_url = new TextBox { Name = "textBox_url", Location = new Point(30, 60), Width = 288, Enabled = false };
			button_okay = new Button { Name = "button_okay", Text = Properties.Resources.OK, Location = new Point(162, 118), DialogResult = DialogResult.OK };
			button_cancel = new Button { Name = "button_cancel", Text = Properties.Resources.Cancel, Location = new Point(243, 118), DialogResult = DialogResult.Cancel };
			// Only the URL button is hooked because its CheckedChanged fires both when it gets the
			// check and when another option takes the check from it.
			radioButton_url.CheckedChanged += new EventHandler(UpdateControls);
			textBox_url.TextChanged += new EventHandler(UpdateControls);
			Controls.AddRange(new Control[] { radioButton_link, radioButton_url, textBox_url, radioButton_embed, button_okay, button_cancel });

			Text = Properties.Resources.AddAttachmentTitle;
			ClientSize = new Size(330, 153);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			AcceptButton = button_okay;
			CancelButton = button_cancel;
		}

		/// <summary>
		/// The kind chosen.
		/// </summary>
		public jtxFileStorageType StorageType
		{
			get
			{
				if (radioButton_url.Checked)
				{
					return jtxFileStorageType.jtxFSTURL;
				}
				// When neither URL nor embed is checked, the link option is the answer, since it
				// is the default.
				return radioButton_embed.Checked ? jtxFileStorageType.jtxFSTDatabase : jtxFileStorageType.jtxFSTFile;
			}
		}

		/// <summary>
		/// The URL typed, trimmed.
		/// </summary>
		public string URL
		{
			get { return textBox_url.Text.Trim(); }
		}

		private RadioButton NewRadioButton(string text, int top)
		{
			return new RadioButton { Text = text, Location = new Point(12, top), AutoSize = true };
		}

		private void UpdateControls(object sender, EventArgs e)
		{
			textBox_url.Enabled = radioButton_url.Checked;
			// URL is trimmed, so a box that holds only spaces gives length 0 and keeps OK disabled
			// while the URL option is checked.
			button_okay.Enabled = !radioButton_url.Checked || URL.Length > 0;
		}
	}
}
