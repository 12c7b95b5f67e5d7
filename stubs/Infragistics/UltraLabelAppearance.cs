// Stand-in for the Infragistics control library (namespace Infragistics.Win.Misc): the text colour of a label.
// Own code, written from what the callers use; not the vendor's code.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
	public partial class UltraLabel
	{
		/// <summary>Only stored.</summary>
		public Color BackColorInternal { get; set; }

		/// <summary>The Appearance's ForeColor, when set, is the text colour.</summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (Appearance != null && !Appearance.ForeColor.IsEmpty)
				ForeColor = Appearance.ForeColor;
			base.OnPaint(e);
		}
	}
}
