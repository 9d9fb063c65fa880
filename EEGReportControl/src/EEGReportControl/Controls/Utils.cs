/*
 * Gathers helpers for the report controls: a column-aware ListView sorter, two small read-only
 * holder classes, and static routines that build exam names, owner-draw menu items, split
 * free-text names and addresses into parts, and format an assembly version for display. The name
 * routines form a chain: ParseFullNameFL splits a string into last name, first name, degree and
 * title with help from StartsWithNameSuffix, EndsWithDegree and GetTitlePos, and
 * CreateCriteriaFromPatientName and NormalizeNameLFDT build on its result. DrawMenuItem paints the
 * item and hands the caption to DrawMenuText. The static methods keep no shared state.
 */
using EegBase;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using EEGReportControl.Controls;
using System.Data.SqlClient;
using System.Reflection;

namespace EEGReportControl.Controls
{
    /// <summary>
    /// Column picks which sub-item is compared, and Order multiplies every result, so 1 sorts
    /// ascending (the default) and -1 reverses it.
    /// </summary>
    class ListViewItemComparer : System.Collections.IComparer
    {
        int m_column;
        public int Column
        {
            set { m_column = value; }
            get { return m_column; }
        }
        
        int m_order = 1;
        public int Order
        {
            set { m_order = value; }
            get { return m_order; }
        }
        
        public int Compare(object x, object y)
        {
            // Both items need at least Column+1 sub-items, or the indexer throws.
            ListViewItem.ListViewSubItem subX = ((ListViewItem)x).SubItems[m_column];
            ListViewItem.ListViewSubItem subY = ((ListViewItem)y).SubItems[m_column];
            int iRet = 0;

            // Columns 0, 2, 4, 5 and 6 compare as text, and 1, 3 and 7 as dates; any other column
            // returns 0, so all rows count as equal.
            switch (m_column)
            {
                case 0:
                case 2:
                case 4:
                case 5:
                case 6:
                    iRet = m_order * string.Compare(subX.Text, subY.Text);
                    break;
                case 1:
                case 3:
                case 7:
                    // An empty cell becomes DateTime.MinValue and sorts before every real date
                    // when ascending; non-empty text that DateTime.Parse cannot read throws.
                    DateTime d1 = subX.Text != "" ? DateTime.Parse(subX.Text) : DateTime.MinValue;
                    DateTime d2 = subY.Text != "" ? DateTime.Parse(subY.Text) : DateTime.MinValue;
                    iRet = m_order * DateTime.Compare(d1, d2);
                    break;
            }
            return iRet;
        }
    }
    #region SqlValueTypeEnum, SqlValue and QueryArchieveEntry classes
    

    /// <summary>
    /// FormName is derived as "frm" plus the editor name, e.g. "Date" gives "frmDate"; all values
    /// are fixed at construction.
    /// </summary>
    public class SqlValue
    {
        private string m_VisibleName = "";
        private string m_EditorName = "";
        private string m_FormName = "";
        private bool m_Prefixed = false;
        private SqlValueTypeEnum m_Type = SqlValueTypeEnum.Undefined;

        public SqlValue(string editorName, string fldName, SqlValueTypeEnum type, bool prefixed)
        {
            m_VisibleName = fldName;
            m_EditorName = editorName;
            m_FormName = "frm" + editorName;
            m_Prefixed = prefixed;
            m_Type = type;
        }

        public string VisibleName { get { return m_VisibleName; } }
        public string EditorName { get { return m_EditorName; } }
        public string FormName { get { return m_FormName; } }
        public bool Prefixed { get { return m_Prefixed; } }
        public SqlValueTypeEnum Type { get { return m_Type; } }
    }

    public class QueryArchiveEntry
    {
        private string m_Name = "";
        private string m_SqlBody = "";
        public QueryArchiveEntry(string name, string body)
        {
            m_Name = name;
            m_SqlBody = body;
        }
        public string Name { get { return m_Name; } }
        public string SqlBody { get { return m_SqlBody; } }

    }
    #endregion
    public class EEGControlsUtils
    {
        private const int Bitmap_Width = 20;
        #region New EEG utils
        /// <summary>
        /// Last name Smith and first name John give "Smith-John-" followed by year, month, day,
        /// hour, minute and second joined by dashes. The result is empty only when both names are
        /// empty, and one missing name leaves a leading or doubled dash.
        /// </summary>
        public static string CreateNewEEGName(string lName, string fName, DateTime examDate)
        {
            if (lName == "" && fName == "")
                return "";

            
            // hh is the 12-hour clock, so 2 AM and 2 PM give the same hour part.
            string dt = examDate.ToString("-yyyy-MM-dd-hh-mm-ss");

            string str = lName + "-" + fName + dt;
            return str;
        }
        #endregion

        #region Menu drawing method
        /// <summary>
        /// Selected items get white text on dark blue plus a black frame one pixel inside the
        /// bounds, and other items get black on light gray. The bitmap sits 4 pixels in, and the
        /// text starts sizeBitmap.Width + 8 pixels in, an offset that applies even when itemBitmap
        /// is null.
        /// </summary>
        public static void DrawMenuItem(Bitmap itemBitmap, Size sizeBitmap, string itemText,
            Font menuFont, DrawItemEventArgs e)
        {
            Color foreColor = new Color();
            Color backColor = new Color();
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                foreColor = Color.White;
                backColor = Color.DarkBlue;
            }
            else
            {
                foreColor = Color.Black;
                backColor = Color.LightGray;
            }
            // fill background
            e.DrawBackground();
            // fill menu item
            SolidBrush brushBack = new SolidBrush(backColor);
            e.Graphics.FillRectangle(brushBack, e.Bounds.Left, e.Bounds.Top,
                e.Bounds.Width, e.Bounds.Height);
            brushBack.Dispose();

            // draw menu item bitmap
            if (itemBitmap != null)
                e.Graphics.DrawImage(itemBitmap, e.Bounds.X + 4, e.Bounds.Y);
            // draw menu item text
            DrawMenuText(e.Graphics, itemText, menuFont, foreColor,
                e.Bounds.X + sizeBitmap.Width + 8, e.Bounds.Y + 2);
            // draw a frame around menu item if need
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                e.Graphics.DrawRectangle(Pens.Black, e.Bounds.Left, e.Bounds.Top,
                    e.Bounds.Width - 1, e.Bounds.Height - 1);
        }

        // draw menu item text
        public static void DrawMenuText(Graphics dcGraphics, string itemText, Font menuFont, Color foreColor, float left, float top)
        {
            SolidBrush brushText = new SolidBrush(foreColor);
            // Text without '&' is drawn in one call; otherwise each character is drawn on its own
            // so the one after '&' can be underlined, and the '&' itself is never drawn.
            if (itemText.IndexOf('&') == -1)
            {
                dcGraphics.DrawString(itemText, menuFont, brushText, left, top);
                brushText.Dispose();
                return;
            }
            int iLength = itemText.Length;
            bool bNextUnderLine = false;
            for (int i = 0; i < iLength; i++)
            {
                if (itemText[i] == '&')
                {
                    bNextUnderLine = true;
                    continue;
                }
                // A font is created per character, underlined only right after '&': "&File" draws
                // F underlined, then "ile" regular.
                Font newFont = new Font(menuFont.FontFamily, menuFont.Size,
                    bNextUnderLine ? FontStyle.Underline : FontStyle.Regular);
                SizeF valueOfSymbol = new SizeF();
                // A space is measured as "X" so it gets a visible width, and each advance is the
                // measured width less 4 pixels.
                if (itemText[i] == ' ')
                    valueOfSymbol = dcGraphics.MeasureString("X", newFont);
                else
                    valueOfSymbol = dcGraphics.MeasureString(itemText.Substring(i, 1), newFont);

                dcGraphics.DrawString(itemText.Substring(i, 1), newFont, brushText, left, top);
                newFont.Dispose();
                left += valueOfSymbol.Width - 4;
                bNextUnderLine = false;
            }
            brushText.Dispose();
        }
        #endregion

        #region Physician/Technologist utils
        // 
        // physicianNameDegreeTitle - Is the Name, Degree, Title concatenated string. 
        // Returns the Name (LFDT), Degree and Title. All of them are obtained using some heuristic rules.
        //  
        public static string CreateCriteriaFromPatientName(string patientName)
        {
            string strCriteria = "";
            string lName = "";
            string fName = "";
            string degree = "";
            string title = "";

            ParseFullNameFL(patientName, ref fName, ref lName, ref degree, ref title);

            // Each part uses LIKE when it contains '*', with '*' turned into the SQL wildcard '%',
            // and = otherwise, and single quotes are doubled as SQL string literals require.
            // "Smi*, John" gives LName like 'Smi%' AND FName = 'John'; FName is added only when a
            // first name was parsed.
            string compare = "";
            if (lName.IndexOf('*') != -1)
                compare = " like ";
            else
                compare = " = ";

            strCriteria += "LName" + compare + "'" + lName.Replace('*', '%').Replace("'", "''") + "'";
            if (fName != "")
            {
                if (fName.IndexOf('*') != -1)
                    compare = " like ";
                else
                    compare = " = ";
                strCriteria += " AND FName" + compare + "'" + fName.Replace('*', '%').Replace("'", "''") + "'";
            }
            return strCriteria;

        }

        /// <summary>
        /// Returns false for blank input and leaves all four parts empty; otherwise the path
        /// depends on whether the text has no comma, one comma, or more.
        /// </summary>
        public static bool ParseFullNameFL(string physicianNameDegreeTitle, ref string firstName, ref string lastName, ref string degree, ref string title)
        {
            firstName = lastName = degree = title = "";

            if (physicianNameDegreeTitle.Trim() == "")
                return false;                    

            lastName = ""; firstName = ""; degree = "";  title = "";
            char[] trimChars = new char[] { Constants.cCR, Constants.cLF, Constants.cBEEP, Constants.cTAB, Constants.cSPACE, Constants.cCOMMA };
            physicianNameDegreeTitle = physicianNameDegreeTitle.Trim(trimChars);

            int pos;
            int spacePos;

            // Everything from the last cLF or cCR onward becomes the title, so "Smith, John", a
            // line break and "Director" give title "Director" and leave "Smith, John" to parse.
            if ((pos = physicianNameDegreeTitle.LastIndexOfAny(new char[] { Constants.cLF, Constants.cCR })) != -1)
            {
                title = physicianNameDegreeTitle.Substring(pos).Trim(trimChars);
                physicianNameDegreeTitle = physicianNameDegreeTitle.Substring(0, pos).Trim(trimChars);
            }
                        
            int comma = physicianNameDegreeTitle.IndexOf(Constants.cCOMMA);
            spacePos = -1;

            if (comma == -1)
            {                
                // No comma: the last word is the last name, so "Dr. John Smith" gives "Smith" and
                // first name "Dr. John", after which the "dr." check moves "Dr." into degree and
                // leaves "John".
                spacePos = physicianNameDegreeTitle.LastIndexOf(Constants.cSPACE);
                if (spacePos == -1)
                {
                    lastName = physicianNameDegreeTitle;                    
                }
                else
                {
                    lastName = physicianNameDegreeTitle.Substring(spacePos).Trim();
                    firstName = physicianNameDegreeTitle.Substring(0, spacePos).Trim();
                    int tempPos = firstName.IndexOf('.');
                    if (tempPos != -1)
                    {
                        if (firstName.ToLower().StartsWith("dr."))
                        {
                            degree = firstName.Substring(0, "dr.".Length).Trim();
                            firstName = firstName.Substring("dr.".Length).Trim();
                        }
                        else if (firstName.ToLower().StartsWith("mr."))
                        {
                            degree = firstName.Substring(0, "mr.".Length).Trim();
                            firstName = firstName.Substring("mr.".Length).Trim();
                        }
                    }
                }
            }
            else if (comma < physicianNameDegreeTitle.Length - 1)
            {
                if (physicianNameDegreeTitle.IndexOf(Constants.cCOMMA, comma + 1) == -1)
                {
                    // One comma and no space before it: "Smith, John" gives last name "Smith" and
                    // first name "John"; "Smith, Dr." or "Smith, Doctor" puts that word into
                    // degree instead.
                    string tempStr = physicianNameDegreeTitle.Substring(0, comma);
                    spacePos = tempStr.LastIndexOf(Constants.cSPACE);
                    if (spacePos == -1)
                    {
                        lastName = physicianNameDegreeTitle.Substring(0, comma).Trim(trimChars);
                        firstName = physicianNameDegreeTitle.Substring(comma).Trim(trimChars);
                        if (firstName.ToLower() == "dr." || firstName.ToLower() == "doctor")
                        {
                            degree = firstName;
                            firstName = "";
                        }
                    }
                    else
                    {
                        // One comma with a space before it: "John Smith, MD" gives first name
                        // "John", last name "Smith" (the word between the last space and the
                        // comma) and degree "MD".
                        lastName = physicianNameDegreeTitle.Substring(spacePos, comma - spacePos).Trim(trimChars);
                        firstName = physicianNameDegreeTitle.Substring(0, spacePos).Trim(trimChars);     
                        degree = physicianNameDegreeTitle.Substring(comma).Trim(trimChars);
                    }
                    
                }
                else
                {
                    // Two or more commas, no space before the first: the layout read is "Last,
                    // [suffix,] First, Degree".
                    string tempStr = physicianNameDegreeTitle.Substring(0, comma);
                    spacePos = tempStr.LastIndexOf(Constants.cSPACE);
                    if (spacePos == -1)
                    {
                        lastName = physicianNameDegreeTitle.Substring(0, comma).Trim(trimChars);
                        physicianNameDegreeTitle = physicianNameDegreeTitle.Substring(comma).Trim(trimChars);
                        // A name suffix (e.g. "Jr", "III") after the first comma is appended to
                        // the last name.
                        if (StartsWithNameSuffix(physicianNameDegreeTitle))
                        {
                            // "Smith, Jr., John, MD" gives last name "Smith, Jr.", first name
                            // "John" and degree "MD"; without a suffix, "Smith, John, MD" gives
                            // first name "John" and degree "MD".
                            comma = physicianNameDegreeTitle.IndexOf(',');
                            if (comma == -1)
                            {
                                lastName += ", " + physicianNameDegreeTitle;
                            }
                            else
                            {
                                lastName += ", " + physicianNameDegreeTitle.Substring(0, comma).Trim(trimChars);
                                physicianNameDegreeTitle = physicianNameDegreeTitle.Substring(comma).Trim(trimChars);
                                comma = physicianNameDegreeTitle.IndexOf(',');
                                if (comma == -1)
                                {
                                    firstName = physicianNameDegreeTitle;
                                }
                                else
                                {
                                    firstName = physicianNameDegreeTitle.Substring(0, comma).Trim(trimChars);
                                    degree = physicianNameDegreeTitle.Substring(comma).Trim(trimChars);
                                }
                            }
                        }
                        else
                        {
                            comma = physicianNameDegreeTitle.IndexOf(',');
                            firstName = physicianNameDegreeTitle.Substring(0, comma).Trim(trimChars);
                            degree = physicianNameDegreeTitle.Substring(comma).Trim(trimChars);
                        }
                    }
                    else
                    {
                        // A space before the first comma means "First Last, [suffix,] Degree":
                        // "John Smith, Jr, MD" gives last name "Smith, Jr" and degree "MD".
                        firstName = physicianNameDegreeTitle.Substring(0, spacePos).Trim(trimChars);
                        physicianNameDegreeTitle = physicianNameDegreeTitle.Substring(spacePos).Trim(trimChars);
                        comma = physicianNameDegreeTitle.IndexOf(',');                        
                        lastName = physicianNameDegreeTitle.Substring(0, comma).Trim(trimChars);
                        physicianNameDegreeTitle = physicianNameDegreeTitle.Substring(comma).Trim(trimChars);
                        // Here a suffix is only text starting with "I" or "J"; any other remainder
                        // becomes the whole degree.
                        if (physicianNameDegreeTitle.StartsWith("I") || physicianNameDegreeTitle.StartsWith("J"))
                        {
                            comma = physicianNameDegreeTitle.IndexOf(',');
                            if (comma == -1)
                            {
                                lastName += ", " + physicianNameDegreeTitle;
                            }
                            else
                            {
                                lastName += ", " + physicianNameDegreeTitle.Substring(0, comma).Trim(trimChars);
                                degree = physicianNameDegreeTitle.Substring(comma).Trim(trimChars);
                            }
                        }
                        else
                        {
                            degree = physicianNameDegreeTitle;
                        }
                    }
                }
            }
            else
            {
                return false;
            }
            // Extract title from the degree if it is.
            if (degree != "" && title == "" && !EndsWithDegree(degree))
            {
                int pos3 = GetTitlePos(degree);
                if (pos3 != -1)
                {
                    title = degree.Substring(pos3).Trim(trimChars);
                    degree = degree.Substring(0, pos3).TrimEnd(trimChars);
                }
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

        /// <summary>
        /// The check is case-sensitive and made after trimming separators at the end, so "MD",
        /// "PhD" and "BS" pass while "md" does not.
        /// </summary>
        public static bool EndsWithDegree(string str)
        {
            char[] trimChars = new char[] { Constants.cCR, Constants.cLF, Constants.cBEEP, Constants.cTAB, Constants.cSPACE, Constants.cSEMICOLON, Constants.cCOMMA };
            str = str.TrimEnd(trimChars);

            return (str.EndsWith("D") || str.EndsWith("D.") || str.EndsWith("Dr") || str.EndsWith("Dr.") || str.EndsWith("S") || str.EndsWith("S."));
        }


        /// <summary>
        /// Tries "D,", "D.,", "Dr,", "Dr.,", "S,", "S.," in that order and returns the index just
        /// past the last match of the first pattern found, or -1. Only the end of the copy is
        /// trimmed, so the index still fits the caller's string.
        /// </summary>
        public static int GetTitlePos(string str)
        {
            char[] trimChars = new char[] { Constants.cCR, Constants.cLF, Constants.cBEEP, Constants.cTAB, Constants.cSPACE, Constants.cSEMICOLON, Constants.cCOMMA };
            str = str.TrimEnd(trimChars);
            int pos;
            if ((pos = str.LastIndexOf("D,")) != -1)
                return pos + 2;
            if ((pos = str.LastIndexOf("D.,")) != -1)
                return pos + 3;
            if ((pos = str.LastIndexOf("Dr,")) != -1)
                return pos + 3;
            if ((pos = str.LastIndexOf("Dr.,")) != -1)
                return pos + 4;
            if ((pos = str.LastIndexOf("S,")) != -1)
                return pos + 2;
            if ((pos = str.LastIndexOf("S.,")) != -1)
                return pos + 3;

            return -1;
        }

        // 
        // Normalize the name and return it in the format: LFDT.
        // 
        public static string NormalizeNameLFDT(string name)
        {
            string firstName = "";
            string lastName = "";
            string degree = "";
            string title = "";
            string newName = "";

            ParseFullNameFL(name, ref firstName, ref lastName, ref degree, ref title);

            // Empty parts are skipped and the title goes on a new line: "John Smith, MD, Chief"
            // becomes "Smith, John, MD", a line break, then "Chief"; blank input gives an empty
            // string.
            newName = lastName + (firstName != "" ? ", " + firstName : "") + (degree != "" ? ", " + degree : "") + (title != "" ? "\n" + title : "");

            return newName;
        }
        // 
        // address - A complete address in the format: Street1, City, State, ZIP, Phone
        // Returns the Street (street1), City, State, ZIP and Phone
        // 
        public static bool ParseAddress(string address, ref string street1, ref string city, ref string state, ref string zip, ref string phone)
        {
            street1 = city = state = zip = phone = "";

            if (address.Trim() == "")
                return false;           
            
            string[] tempAddress;
            string[] tempState;

            // Splits on cCOMMA and cSEMICOLON by position into street, city, "state zip" and
            // phone; parts that are missing stay empty and anything after the fourth is ignored.
            tempAddress = address.Split(Constants.cCOMMA, Constants.cSEMICOLON);
            if (tempAddress.Length >= 1)
                street1 = tempAddress[0].Trim();

            if (tempAddress.Length >= 2)
                city = tempAddress[1].Trim();

            if (tempAddress.Length >= 3)
            {
                state = tempAddress[2].Trim();
                // The third part is split on single cSPACE characters, so "XX 12345" gives state
                // "XX" and zip "12345", but with two spaces between them the zip comes out empty.
                tempState = state.Split(Constants.cSPACE);
                if (tempState.Length >= 1)
                    state = tempState[0].Trim();
                if (tempState.Length >= 2)
                    zip = tempState[1].Trim();
            }

            if (tempAddress.Length >= 4)
                phone = tempAddress[3].Trim();

            return true;
        }
        #endregion

        #region Version get utility
        /// <summary>
        /// Starts from "Version " and adds the version from the full name of the assembly that
        /// defines o's type, or Application.ProductVersion when that name has no ", Version=" part.
        /// </summary>
        public static string GetVersion(Object o)
        {
            string ret = "Version ";
            string assemblyFullName = Assembly.GetAssembly(o.GetType()).FullName;

            int pos = assemblyFullName.IndexOf(", Version=");
            int posCtlr = assemblyFullName.IndexOf(", Culture=");
            if (pos == -1)
            {
                ret += Application.ProductVersion;
            }
            else if (posCtlr == -1)
            {
                ret += assemblyFullName.Substring(pos + ", Version=".Length);
            }
            else if (posCtlr != -1)
            {
                ret += assemblyFullName.Substring(pos + ", Version=".Length, posCtlr - (pos + ", Version=".Length));
            }
            // " Build " goes right after the second dot of the whole string, and since "Version "
            // has no dot, these are the version's first two dots: "Version a.b.c.d" becomes
            // "Version a.b. Build c.d".
            int dot = ret.IndexOf(".");
            if (dot != -1 && dot != ret.Length)
            {
                int dot1 = ret.IndexOf(".", dot + 1);
                if (dot1 != -1 && dot != ret.Length)
                {
                    ret = ret.Insert(dot1 + 1, " Build ");
                }
            }
            return ret;
        }
        #endregion
    }
}
