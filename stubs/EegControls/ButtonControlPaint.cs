// Stand-in for the maker's EegControls library: ButtonControlPaint, the helper that paints a toolbar or panel
// background with the same two-colour gradient as CustomButton.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace EegControls
{
	public class ButtonControlPaint
	{
		/// <summary>
		/// Fills the control's client area from light to control colour, top to bottom.
		/// </summary>
		public static void PaintControlWithGradientBrush(Control control, PaintEventArgs e)
		{
			Rectangle r = control.ClientRectangle;
			if (r.Width <= 0 || r.Height <= 0)
				return;
			using (LinearGradientBrush brush = new LinearGradientBrush(r, SystemColors.ControlLightLight, SystemColors.Control, LinearGradientMode.Vertical))
				e.Graphics.FillRectangle(brush, r);
		}
	}
}
