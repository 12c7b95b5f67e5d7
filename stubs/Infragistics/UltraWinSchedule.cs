// Stand-in for the Infragistics control library (namespace Infragistics.Win.UltraWinSchedule), built on plain
// System.Windows.Forms. Own code, written from what the callers use; not the vendor's code.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSchedule
{
	/// <summary>
	/// A drop-down date picker. Value is the chosen day and time; setting it raises ValueChanged when it changes.
	/// </summary>
	public class UltraCalendarCombo : DateTimePicker, ISupportInitialize
	{
		private readonly List<CalendarCombo.DateButton> m_dateButtons = new List<CalendarCombo.DateButton>();

		/// <summary>Buttons of the drop-down calendar (only stored).</summary>
		public List<CalendarCombo.DateButton> DateButtons
		{
			get { return m_dateButtons; }
		}

		/// <summary>Only stored.</summary>
		public int NonAutoSizeHeight { get; set; }

		/// <summary>Only stored (the drop-down stays).</summary>
		public bool SpinButtonsVisible { get; set; }

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}
	}
}

namespace Infragistics.Win.UltraWinSchedule.CalendarCombo
{
	/// <summary>A button of the drop-down calendar (only stored).</summary>
	public class DateButton
	{
	}
}
