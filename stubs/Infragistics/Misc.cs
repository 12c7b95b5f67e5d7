// Stand-in for the Infragistics control library (namespace Infragistics.Win.Misc), built on plain
// System.Windows.Forms. Own code, written from what the callers use; not the vendor's code.
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
	/// <summary>
	/// A text label: a plain WinForms <see cref="Label"/>.
	/// </summary>
	public partial class UltraLabel : Label
	{
	}
}
