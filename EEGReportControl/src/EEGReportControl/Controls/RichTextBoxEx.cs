using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace EEGReportControl.Controls
{
    /// <summary>
    /// RichTextBox that prints its text page by page. The text is laid out with the box's font in
    /// the page's margin bounds through the printer Graphics, so it runs where no Win32
    /// EM_FORMATRANGE message exists.
    /// </summary>
    public class RichTextBoxEx : RichTextBox
    {
        /// <summary>
        /// Draws (or, with measureOnly, only measures) the characters from charFrom to charTo that
        /// fit on the page and returns the index of the first one that did not fit.
        /// </summary>
        public int FormatRange(bool measureOnly, PrintPageEventArgs e, int charFrom, int charTo)
        {
            string text = Text;
            charTo = Math.Min(charTo, text.Length);
            if (charFrom >= charTo) return charTo;
            text = text.Substring(charFrom, charTo - charFrom);

            int charsFitted, linesFilled;
            RectangleF bounds = e.MarginBounds;
            using (StringFormat format = new StringFormat())
            {
                format.Trimming = StringTrimming.Word;
                e.Graphics.MeasureString(text, Font, bounds.Size, format, out charsFitted, out linesFilled);
                if (!measureOnly)
                    e.Graphics.DrawString(text.Substring(0, charsFitted), Font, Brushes.Black, bounds, format);
            }
            return charFrom + charsFitted;
        }

        /// <summary>
        /// Ends a print job. The layout above keeps no state between pages, so nothing is freed.
        /// </summary>
        public void FormatRangeDone()
        {
        }
    }
}
