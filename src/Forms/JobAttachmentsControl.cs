using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;

using Infragistics.Win.UltraWinListView;

namespace ESRI.ArcGIS.JTXUI.Forms
{
	/// <summary>
	/// The list of a job's attachments (name, path and storage type) with Add, Delete, Open and Save
	/// As. The control runs the dialogs and keeps the list; a derived class stores the changes
	/// (AddAttachmentToJob, OnDeletingJobAttachment), opens and saves the attachments and decides
	/// what the user may do.
	/// </summary>
	public partial class JobAttachmentsControl : UserControl
	{
		protected IJTXApplication m_ipApplication = null;
		protected bool m_bCanManageAttachments = false;
		private AttachmentFormMode m_eAttachMode = AttachmentFormMode.Normal;

		/// <summary>
		/// Raised for each selected attachment the user deletes, before its item leaves the list.
		/// An exception keeps the item and is shown.
		/// </summary>
		public event OnDeletingJobAttachmentHandler OnDeletingJobAttachment;

		public JobAttachmentsControl()
		{
			InitializeComponent();
			openFileDialog.Filter = Properties.Resources.AllFileFilter;
		}

		public AttachmentFormMode AttachMode
		{
			get { return m_eAttachMode; }
			set { m_eAttachMode = value; }
		}

		#region Overridables
		/// <summary>
		/// Stores a new attachment; the item is added to the list afterwards. An exception keeps it out
		/// of the list and is shown.
		/// </summary>
		protected virtual void AddAttachmentToJob(string strFile, jtxFileStorageType eStorageType, UltraListViewItem listViewItem)
		{
		}

		/// <summary>
		/// Opens the selected attachments (Open button, double-click on an item).
		/// </summary>
		protected virtual void OpenSelectedAttachments()
		{
		}

		protected virtual bool CanAddAttachmentToJob()
		{
			return m_bCanManageAttachments;
		}

		protected virtual bool CanDeleteAttachments()
		{
			return m_bCanManageAttachments;
		}

		protected virtual void button_saveAs_Click(object sender, EventArgs e)
		{
		}

		protected virtual void menuItem_saveAs_Click(object sender, EventArgs e)
		{
		}

		protected virtual void listView_attachments_ItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
		{
			bool bSelected = listView_attachments.SelectedItems.Count > 0;
			button_deleteAttachment.Enabled = bSelected && CanDeleteAttachments();
			button_open.Enabled = bSelected;
			button_saveAs.Enabled = CanSaveAllAttachments(listView_attachments.SelectedItems);
		}
		#endregion

		/// <summary>
		/// True when attachments are selected and each has content to save: a URL has none.
		/// </summary>
		protected bool CanSaveAllAttachments(UltraListViewSelectedItemsCollection selectedItems)
		{
			UltraListViewStateSpecificItemsCollectionBase.UltraListViewItemEnumerator enumerator = selectedItems.GetEnumerator();
			bool bAny = false;
			while (enumerator.MoveNext())
			{
				FileStorageTypeDisplay eStorageType = enumerator.Current.SubItems[1].Value as FileStorageTypeDisplay;
				if (eStorageType == null || eStorageType.FileStorageType == jtxFileStorageType.jtxFSTURL)
				{
					return false;
				}
				bAny = true;
			}
			return bAny;
		}

		/// <summary>
		/// Asks the kind of attachment, then the file (or the URL in the same prompt), and adds it.
		/// </summary>
		private void button_addAttachment_Click(object sender, EventArgs e)
		{
			if (!CanAddAttachmentToJob())
			{
				return;
			}

			jtxFileStorageType eStorageType;
			string strFile;
			using (promptAddAttachment prompt = new promptAddAttachment())
			{
				if (prompt.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
				eStorageType = prompt.StorageType;
				strFile = prompt.URL;
			}
			if (eStorageType != jtxFileStorageType.jtxFSTURL)
			{
				openFileDialog.FileName = "";
				if (openFileDialog.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
				strFile = openFileDialog.FileName;
			}

			// The path column as the panel loads it: the file name alone for an embedded file.
			string strPath = eStorageType == jtxFileStorageType.jtxFSTDatabase ? Path.GetFileName(strFile) : strFile;
			UltraListViewItem item = new UltraListViewItem(Path.GetFileName(strFile),
				new object[] { strPath, new FileStorageTypeDisplay(eStorageType) });
			item.Appearance.Image = SystemUtilities.LoadFileIcon(eStorageType == jtxFileStorageType.jtxFSTURL ? ".htm" : strFile);
			try
			{
				AddAttachmentToJob(strFile, eStorageType, item);
				listView_attachments.Items.Add(item);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Properties.Resources.AttachmentError, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// After the confirmation, raises OnDeletingJobAttachment for each selected item and removes it.
		/// </summary>
		private void button_deleteAttachment_Click(object sender, EventArgs e)
		{
			if (listView_attachments.SelectedItems.Count == 0 || !CanDeleteAttachments() ||
				MessageBox.Show(this, Properties.Resources.DeleteAttachments, Properties.Resources.ConfirmDeletion,
					MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return;
			}

			List<UltraListViewItem> items = new List<UltraListViewItem>();
			UltraListViewStateSpecificItemsCollectionBase.UltraListViewItemEnumerator enumerator = listView_attachments.SelectedItems.GetEnumerator();
			while (enumerator.MoveNext())
			{
				items.Add(enumerator.Current);
			}
			foreach (UltraListViewItem item in items)
			{
				try
				{
					if (OnDeletingJobAttachment != null)
					{
						OnDeletingJobAttachment(this, new DeletingJobAttachmentArgs(item));
					}
					listView_attachments.Items.Remove(item);
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message, Properties.Resources.AttachmentError, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		private void button_open_Click(object sender, EventArgs e)
		{
			OpenSelectedAttachments();
		}

		private void listView_attachments_ItemDoubleClick(object sender, ItemDoubleClickEventArgs e)
		{
			if (e.Item != null)
			{
				OpenSelectedAttachments();
			}
		}

		private void contextMenu_attachments_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			menuItem_saveAs.Enabled = button_saveAs.Enabled;
		}
	}

	/// <summary>
	/// How an attachments control is used.
	/// </summary>
	public enum AttachmentFormMode
	{
		/// <summary>The attachments of an existing job.</summary>
		Normal
	}

	public delegate void OnDeletingJobAttachmentHandler(object sender, DeletingJobAttachmentArgs e);

	/// <summary>
	/// Event data naming the list item of an attachment the user deletes.
	/// </summary>
	public class DeletingJobAttachmentArgs : EventArgs
	{
		private readonly UltraListViewItem m_item;

		public DeletingJobAttachmentArgs(UltraListViewItem item)
		{
			m_item = item;
		}

		public UltraListViewItem ListViewItem
		{
			get { return m_item; }
		}
	}

	/// <summary>
	/// An attachment's storage type as the list shows it: its text tells how the attachment is kept.
	/// </summary>
	public class FileStorageTypeDisplay
	{
		private readonly jtxFileStorageType m_eStorageType;

		public FileStorageTypeDisplay(jtxFileStorageType eStorageType)
		{
			m_eStorageType = eStorageType;
		}

		public jtxFileStorageType FileStorageType
		{
			get { return m_eStorageType; }
		}

		public override string ToString()
		{
			switch (m_eStorageType)
			{
				case jtxFileStorageType.jtxFSTFile:
					return Properties.Resources.AsLink;
				case jtxFileStorageType.jtxFSTURL:
					return Properties.Resources.AsURL;
				default:
					return Properties.Resources.InDB;
			}
		}
	}
}
