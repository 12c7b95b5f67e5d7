// Stand-in for the Infragistics control library (namespace Infragistics.Win.UltraWinSchedule), built on plain
// System.Windows.Forms. Own code, written from what the callers use; not the vendor's code.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSchedule
{
	/// <summary>
	/// A drop-down date picker.
	/// </summary>
	public class UltraCalendarCombo : DateTimePicker
	{
	}
}
