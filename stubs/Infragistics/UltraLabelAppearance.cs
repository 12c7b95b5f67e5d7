// Stand-in for the Infragistics control library (namespaces Infragistics.Win, Infragistics.Win.Misc): the
// appearance of a label. Own code, written from what the callers use; not the vendor's code.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
	public partial class Appearance
	{
		/// <summary>Only stored.</summary>
		public string ForceApplyResources { get; set; }
	}
}

namespace Infragistics.Win.Misc
{
	public partial class UltraLabel
	{
		/// <summary>The label's look; its ForeColor, when set, is the text colour at the next paint.</summary>
		public Appearance Appearance { get; set; }

		/// <summary>Only stored.</summary>
		public Color BackColorInternal { get; set; }

		protected override void OnPaint(PaintEventArgs e)
		{
			if (Appearance != null && !Appearance.ForeColor.IsEmpty)
				ForeColor = Appearance.ForeColor;
			base.OnPaint(e);
		}
	}
}
