using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.JTX;
using ESRI.ArcGIS.JTX.Utilities;

namespace ESRI.ArcGIS.JTXUI.Forms
{
	/// <summary>
	/// A drop-down of the users (shown by full name) and the groups a job may be assigned to. It shows
	/// the job's assignment and raises AssignmentChanged when the user picks another entry.
	/// </summary>
	public class JobAssignmentTreeDropDown : UserControl
	{
		/// <summary>
		/// Handles a change of the assignment by the user.
		/// </summary>
		public delegate void AssignmentChangedEventHandler();

		/// <summary>
		/// Raised when the user picks another entry; not when the assignment is set by code.
		/// </summary>
		public event AssignmentChangedEventHandler AssignmentChanged;

		private readonly ComboBox m_comboBox = new ComboBox();
		/// <summary>True while the selection is set from code.</summary>
		private bool m_bFromCode;

		public JobAssignmentTreeDropDown()
		{
			m_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			m_comboBox.Dock = DockStyle.Fill;
			m_comboBox.SelectedIndexChanged += delegate
			{
				if (!m_bFromCode && AssignmentChanged != null)
					AssignmentChanged();
			};
			Controls.Add(m_comboBox);
		}

		/// <summary>
		/// Lists the users (full names) and then the groups; no entry is selected.
		/// </summary>
		public void LoadItems(List<string> userFullNames, List<string> groupNames)
		{
			FromCode(m_comboBox.Items.Clear);
			foreach (string fullName in userFullNames)
			{
				if (!string.IsNullOrEmpty(fullName))
					Add(jtxAssignmentType.jtxATIndividual, ConfigurationCache.GetUsernameFromFullName(fullName) ?? fullName);
			}
			foreach (string groupName in groupNames)
				Add(jtxAssignmentType.jtxATEntireGroup, groupName);
		}

		/// <summary>
		/// Selects the entry of the assignment (a username or a group name), adding it when it is not
		/// listed; an unassigned job selects no entry.
		/// </summary>
		public void SetAssignment(jtxAssignmentType assignmentType, string assignedTo)
		{
			int index = -1;
			if (assignmentType != jtxAssignmentType.jtxATDefault && !string.IsNullOrEmpty(assignedTo))
			{
				for (int i = 0; index < 0 && i < m_comboBox.Items.Count; i++)
				{
					Entry entry = (Entry)m_comboBox.Items[i];
					if (entry.Type == assignmentType && string.Equals(entry.Name, assignedTo, StringComparison.OrdinalIgnoreCase))
						index = i;
				}
				if (index < 0)
					index = Add(assignmentType, assignedTo);
			}
			FromCode(() => m_comboBox.SelectedIndex = index);
		}

		/// <summary>
		/// The username or group name of the selected entry; "" when none is selected.
		/// </summary>
		public string AssignedTo
		{
			get { return Selected == null ? "" : Selected.Name; }
		}

		public jtxAssignmentType AssignmentType
		{
			get { return Selected == null ? jtxAssignmentType.jtxATDefault : Selected.Type; }
		}

		/// <summary>
		/// The text of the selected entry; setting a text that no entry shows clears the selection.
		/// </summary>
		public override string Text
		{
			get { return m_comboBox.Text; }
			set { FromCode(() => m_comboBox.SelectedIndex = string.IsNullOrEmpty(value) ? -1 : m_comboBox.FindStringExact(value)); }
		}

		/// <summary>
		/// Runs an action that changes the selection from code, without raising AssignmentChanged.
		/// </summary>
		private void FromCode(Action action)
		{
			m_bFromCode = true;
			try
			{
				action();
			}
			finally
			{
				m_bFromCode = false;
			}
		}

		private Entry Selected
		{
			get { return m_comboBox.SelectedItem as Entry; }
		}

		private int Add(jtxAssignmentType assignmentType, string name)
		{
			string text = assignmentType == jtxAssignmentType.jtxATEntireGroup
				? string.Format(Properties.Resources.AssignmentGroup, name)
				: ConfigurationCache.GetFullnameFromUsername(name) ?? name;
			return m_comboBox.Items.Add(new Entry(assignmentType, name, text));
		}

		/// <summary>
		/// An entry of the list: a user (by username) or a group, shown by its text.
		/// </summary>
		private sealed class Entry
		{
			public readonly jtxAssignmentType Type;
			public readonly string Name;
			private readonly string m_strText;

			public Entry(jtxAssignmentType assignmentType, string name, string text)
			{
				Type = assignmentType;
				Name = name;
				m_strText = text;
			}

			public override string ToString()
			{
				return m_strText;
			}
		}
	}
}
