// Stand-in for the Infragistics control library (namespace Infragistics.Win.UltraWinEditors), built on plain
// System.Windows.Forms. Own code, written from what the callers use; not the vendor's code.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
	/// <summary>
	/// A check box.
	/// </summary>
	public class UltraCheckEditor : CheckBox, ISupportInitialize
	{
		/// <summary>Only stored.</summary>
		public Color BackColorInternal { get; set; }

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}
	}
}
