/*
 * Static helpers for the report controls. They build an EEG record name from a patient's names and
 * exam time, and owner-draw a menu item, underlining the character after an '&'. They also split a
 * referring physician's free-text name into first, last, degree and title parts, and format the
 * assembly version as display text. The methods share no state; DrawMenuItem calls DrawMenuText
 * for its label, and ParseFullNameFL calls StartsWithNameSuffix.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace EEGControls
{
    public class EEGControlsUtils
    {
        private const int Bitmap_Width = 20;

        /// <summary>
        /// Returns "" only when both names are empty. Otherwise it returns last name, '-', first
        /// name, then the exam time as "-yyyy-MM-dd-hh-mm-ss", so names "A" and "B" give "A-B-"
        /// followed by the date and time fields.
        /// </summary>
        public static string CreateNewEEGName(string lName, 
                                              string fName, 
                                              System.DateTime examDate)
        {
            if (lName == "" && fName == "")
            {
                return "";
            }
            string strDate = examDate.ToString("-yyyy-MM-dd-hh-mm-ss");
            return lName + "-" + fName + strDate;
        }

        public static void DrawMenuItem(Bitmap itemBitmap,
                                        Size sizeBitmap,
                                        string itemText,
                                        Font menuFont,
                                        System.Windows.Forms.DrawItemEventArgs e)
        {
            Color fontColor = new Color();
            Color backColor = new Color();
            // A selected item is drawn white on dark blue with a 1-pixel black border; any other
            // item is black on light gray.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                fontColor = Color.White;
                backColor = Color.DarkBlue;
            }
            else
            {
                fontColor = Color.Black;
                backColor = Color.LightGray;
            }

            e.DrawBackground();

            e.Graphics.FillRectangle(new SolidBrush(backColor),
                e.Bounds.Left, e.Bounds.Top,
                e.Bounds.Width, e.Bounds.Height);

            if (itemBitmap != null)
            {
                // The bitmap is drawn 4 pixels in from the left edge. The text starts 8 pixels
                // past the bitmap width given in sizeBitmap, even when itemBitmap is null.
                e.Graphics.DrawImage(itemBitmap, e.Bounds.X + 4, e.Bounds.Y);
            }

            DrawMenuText(e.Graphics, itemText, menuFont,
                fontColor,
                e.Bounds.X + sizeBitmap.Width + 8, 
                e.Bounds.Y + 2);

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                // Width and height are reduced by 1 so that the right and bottom lines fall inside
                // the item bounds.
                e.Graphics.DrawRectangle(new Pen(Color.Black, 1),
                    e.Bounds.Left, e.Bounds.Top,
                    e.Bounds.Width - 1, e.Bounds.Height - 1);
            }
        }


        public static void DrawMenuText(Graphics dcGraphics,
                                        string itemText,
                                        Font menuFont,
                                        Color foreColor,
                                        float left, float top)
        {
            SolidBrush brush = new SolidBrush(foreColor);
            // Text without '&' is drawn in one call. Otherwise each character is drawn separately,
            // so that only the character after an '&' can be underlined.
            if (itemText.IndexOf('&') == -1)
            {
                dcGraphics.DrawString(itemText, menuFont, brush, left, top);
                return;
            }

            int nNameLen = itemText.Length;
            bool bUnderline = false;
            for (int k = 0; k < nNameLen; k++)
            {
                // An '&' is never drawn itself; it only underlines the next character. "&File"
                // draws an underlined 'F' and a regular "ile".
                if (itemText[k] == '&')
                {
                    bUnderline = true;
                    continue;
                }
                SizeF size;

                Font font = new Font(menuFont.FontFamily, menuFont.Size,
                    bUnderline ? FontStyle.Underline : FontStyle.Regular);
                if (itemText[k] == ' ')
                {
                    // A space is measured as the width of "X", so it still moves the next
                    // character along.
                    size = dcGraphics.MeasureString("X", font);
                }
                else
                {
                    size = dcGraphics.MeasureString(itemText.Substring(k, 1), font);
                }

                dcGraphics.DrawString(itemText.Substring(k, 1), font, brush, left, top);

                // Each character moves the pen by its measured width minus 4.
                left += size.Width - 4;       // point-size to ccx
                bUnderline = false;
            }
        }

        // Parse "Last, First - Title" style names of referring physicians
        public static bool ParseFullNameFL(string referMD,
                                           ref     string firstName,
                                           ref     string lastName,
                                           ref     string degree,
                                           ref     string title)
        {
            // All four outputs are cleared first, so any part the input does not supply comes back
            // as "".
            lastName = "";
            firstName = "";
            degree = "";
            title = "";

            // Includes space and comma, so trimming also removes leading and trailing commas;
            // (char)7 is the bell character.
            char[] charactersToRemove = { '\r', '\n', (char)7, '\t', ' ', ',' };

            // Remove any leading and trailing separator characters
            referMD = referMD.Trim(charactersToRemove);

            // Text after the last line break is the title
            int titleIndex = referMD.LastIndexOfAny(new char[] { '\n', '\r' });
            // Substring starts at the line break, and the trim removes it. "Last, First\nChief"
            // gives title "Chief" and leaves "Last, First".
            if (titleIndex != -1)
            {
                title = referMD.Substring(titleIndex).Trim(charactersToRemove);
                referMD = referMD.Substring(0, titleIndex).Trim(charactersToRemove);
            }
            // we will assume that any comma is important and indicated final designation
            // Unless there are more commas!
            int commaIndex = referMD.IndexOf(',');
            int spaceIndex = -1;
            if (commaIndex == -1)   // everything without comma
            {
                // If no comma, look for space and use formal first, last
                spaceIndex = referMD.IndexOf(' ');
                // Without a comma, the split is at the first space: "First Last" gives first
                // "First", last "Last". Words after that space all stay in the last name.
                if (spaceIndex == -1)
                {
                    lastName = referMD;
                }
                else
                {
                    lastName = referMD.Substring(spaceIndex).Trim();
                    firstName = referMD.Substring(0, spaceIndex).Trim();

                    // A leading "Dr." or "Mr." goes into the degree
                    int dotIndex = firstName.IndexOf('.');
                    if (dotIndex != -1)
                    {
                        if (firstName.StartsWith("Dr."))
                        {
                            degree = firstName.Substring(0, "Dr.".Length).Trim();
                            firstName = firstName.Substring("Dr.".Length).Trim();
                        }
                        else if (firstName.StartsWith("Mr."))
                        {
                            degree = firstName.Substring(0, "Mr.".Length).Trim();
                            firstName = firstName.Substring("Mr.".Length).Trim();
                        }
                        // "Dr. First Last" first splits into "Dr." and "First Last". Once the
                        // title has been moved to degree, firstName is empty, so the last name is
                        // split again into "First" and "Last".
                        if (firstName == "" && degree != "")
                        {
                            spaceIndex = lastName.IndexOf(' ');
                            if (spaceIndex != -1)
                            {
                                firstName = lastName.Substring(0, spaceIndex).Trim();
                                lastName = lastName.Substring(spaceIndex).Trim();
                            }
                        }
                    }
                }
            }
            else if (commaIndex < referMD.Length - 1) // place comma not after last symbol
            {
                // comma into degree ("Smith, Peter, MD") or just name ("Smith, Peter")
                int commaIndex2 = referMD.IndexOf(',', commaIndex + 1);
                if (commaIndex2 == -1)  // there is only one comma in name
                {
                    // another special case - when we have 'Dr. John Smith, MD' format
                    string tempStr = referMD.Substring(0, commaIndex);
                    spaceIndex = tempStr.LastIndexOf(' ');
                    if (spaceIndex == -1)     // ordinary name - Smith, Peter
                    {
                        lastName = referMD.Substring(0, commaIndex).Trim(charactersToRemove);
                        firstName = referMD.Substring(commaIndex + 1).Trim(charactersToRemove);
                    }
                    else // with precentation and degree - Dr. Peter Smith, MD
                    {
                        lastName = referMD.Substring(spaceIndex, commaIndex - spaceIndex).Trim(charactersToRemove);
                        firstName = referMD.Substring(0, spaceIndex).Trim(charactersToRemove);
                        degree = referMD.Substring(commaIndex).Trim(charactersToRemove);
                    }
                }
                else    // there are more than 1 comma in name
                {
                    string tempStr = referMD.Substring(0, commaIndex);
                    spaceIndex = tempStr.LastIndexOf(' ');
                    // "Last, First, MD" gives last "Last", first "First", degree "MD". "Last, III,
                    // First, MD" adds the suffix to the last name, which becomes "Last, III", and
                    // then takes first "First", degree "MD".
                    if (spaceIndex == -1)  // 'Last, I, MD' first name is initial
                    {
                        lastName = referMD.Substring(0, commaIndex).Trim(charactersToRemove);
                        referMD = referMD.Substring(commaIndex).Trim(charactersToRemove);

                        // leading name suffix (such as II, III or Jr) before the first name
                        if (StartsWithNameSuffix(referMD))
                        {
                            commaIndex = referMD.IndexOf(',');
                            if (commaIndex == -1)
                            {
                                lastName = lastName + ", " + referMD;   // MD at the end and not interested in first name
                            }
                            else // there are some degrees after initial
                            {
                                // Double Initial case
                                lastName = lastName + ", " + referMD.Substring(0, commaIndex).Trim(charactersToRemove);
                                referMD = referMD.Substring(commaIndex).Trim(charactersToRemove);

                                // Let's take the degree followed by assumption that it has no second degree
                                commaIndex = referMD.IndexOf(',');
                                if (commaIndex == -1)
                                {
                                    firstName = referMD;
                                }
                                else
                                {
                                    firstName = referMD.Substring(0, commaIndex).Trim(charactersToRemove);
                                    degree = referMD.Substring(commaIndex).Trim(charactersToRemove);
                                }
                            }
                        }
                        else // Ordinary case - name and degree
                        {
                            commaIndex = referMD.IndexOf(',');
                            firstName = referMD.Substring(0, commaIndex).Trim(charactersToRemove);
                            degree = referMD.Substring(commaIndex).Trim(charactersToRemove);
                        }
                    }
                    else
                    {
                        // John Smith - first name and tail
                        // Or           commentary, presentation
                        firstName = referMD.Substring(0, spaceIndex).Trim(charactersToRemove);
                        referMD = referMD.Substring(spaceIndex).Trim(charactersToRemove);

                        // first name and tail
                        commaIndex = referMD.IndexOf(',');
                        lastName = referMD.Substring(0, commaIndex).Trim(charactersToRemove);
                        referMD = referMD.Substring(commaIndex).Trim(charactersToRemove);

                        // Double Initial case
                        if (referMD.StartsWith("I") || referMD.StartsWith("J"))
                        {
                            commaIndex = referMD.IndexOf(',');
                            if (commaIndex == -1)
                            {
                                lastName = lastName + ", " + referMD;   // MD at the end and not interested in first name
                            }
                            else // there are some degrees after initial
                            {
                                // Double Initial case
                                lastName = lastName + ", " + referMD.Substring(0, commaIndex).Trim(charactersToRemove);
                                degree = referMD.Substring(commaIndex).Trim(charactersToRemove);
                            }
                        }
                        else // Ordinary case - just degree - 'Dr. John Smith, MD'
                        {
                            degree = referMD;
                        }
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        private static bool StartsWithNameSuffix(string text)
        {
            int end = text.IndexOf(',');
            string token = (end == -1 ? text : text.Substring(0, end)).Trim().TrimEnd('.');
            if (token == "Jr" || token == "JR")
            {
                return true;
            }
            if (token.Length < 2)
            {
                return false;
            }
            foreach (char c in token)
            {
                if (c != 'I' && c != 'V')
                {
                    return false;
                }
            }
            return true;
        }

        public static string GetVersion(Object o)
        {
            string version = "Version ";
            Assembly emgAssembly = Assembly.GetAssembly(o.GetType());
            string strAssebly = emgAssembly.FullName;
            const string strVersion = ", Version=";
            const string strCulture = ", Culture=";
            const string strBuild = " Build ";
            // Assembly.FullName has the form "Name, Version=..., Culture=..., PublicKeyToken=...",
            // so the version text is the part between ", Version=" and ", Culture=". If there is
            // no ", Version=", Application.ProductVersion is used instead.
            int posVersion = strAssebly.IndexOf(strVersion);
            int posCulture = strAssebly.IndexOf(strCulture);

            if (posVersion == -1)
            {
                version += Application.ProductVersion;
            }
            else if (posCulture == -1)
            {
                version += strAssebly.Substring(posVersion + strVersion.Length);
            }
            else
            {
                version += strAssebly.Substring(
                            posVersion + strVersion.Length,
                            posCulture - (posVersion + strVersion.Length));
            }

            // Place 'build' before last digits block
            int posPoint = version.IndexOf(".");
            if (posPoint != -1 && posPoint != version.Length)
            {
                posPoint = version.IndexOf(".", posPoint + 1);
                if (posPoint != -1 && posPoint != version.Length)
                {
                    version = version.Insert(posPoint + 1, strBuild);
                }
            }
            return version;
        }

    }
}
