/*
 * Finds a window whose class name contains a given class string and whose text matches a title,
 * using user32 window enumeration. FindApplicationWindow walks the top-level windows, while
 * FindPopupWindow walks the child windows of the handle given to the constructor. Both map a
 * PopupWindowType to a class string, put it together with the title into a PopupWinow, and pass
 * that to ReportWindow as the enumeration callback. ReportWindow stores the first match in
 * m_hwndFound and stops the walk. Each search resets that field and then reads it, so two searches
 * run at once on one instance would overwrite each other's result.
 */
using System;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;


namespace WindowFinder
{
	class WindowFinder
	{
		/// <summary>
		/// Parent for FindPopupWindow's child enumeration; it is set only by the constructor.
		/// </summary>
		private IntPtr m_hwndParent = IntPtr.Zero;
		/// <summary>
		/// Result slot written by ReportWindow; IntPtr.Zero means no window matched.
		/// </summary>
		private IntPtr m_hwndFound = IntPtr.Zero;
		private string m_buttonToClick = "";

		/// <summary>
		/// This overload takes the buffer as a StringBuilder so the receiving window can write its
		/// text into it.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, StringBuilder lParam);

		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, IntPtr lParam);

		[DllImport("user32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Auto)]
		public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

		/// <summary>
		/// lParam is typed as PopupWinow, so the search criteria are marshaled and handed to every
		/// callback call.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "EnumWindows", SetLastError = true)]
		public static extern bool EnumWindows(CallBackPtr lpEnumFunc, PopupWinow lParam);

		[DllImport("user32.dll", EntryPoint = "EnumChildWindows", SetLastError = true)]
		public static extern bool EnumChildWindows(IntPtr hWndParent, CallBackPtr lpEnumFunc, PopupWinow lParam);

		[DllImport("user32.dll", EntryPoint = "FindWindowEx", SetLastError = true)]
		public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

		[DllImport("user32.dll", EntryPoint = "SetForegroundWindow", SetLastError = true)]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		/// <summary>
		/// Returning false from the callback ends the enumeration early; returning true moves on to
		/// the next window.
		/// </summary>
		public delegate bool CallBackPtr(IntPtr hwnd, PopupWinow lParam);

		public string ButtonToClick
		{
			get { return m_buttonToClick; }
			set { m_buttonToClick = value; }
		}

		/// <summary>
		/// Carries the class string and title to the callback; sequential layout with Unicode
		/// strings lets it be marshaled as the lParam.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
		public class PopupWinow
		{
			/// <summary>
			/// This default is always overwritten, because the only constructor assigns both
			/// fields.
			/// </summary>
			public string wClass = "tooltips_class32";
            public string wTitle = "";

			public PopupWinow(string wclass, string wtitle)
			{
				this.wClass = wclass;
				this.wTitle = wtitle;
			}
		}

		/// <summary>
		/// Window Finder constructor.
		/// </summary>
		/// <param name="hwnd">Handle to parent window.</param>
		public WindowFinder(IntPtr hwnd)
		{
			m_hwndParent = hwnd;
		}

		/// <summary>
		/// A window matches when its class name contains wClass and its text passes the title test.
		/// For example, wClass "Edit" also matches a class name such as "RichEdit20W". An empty
		/// title matches only windows with empty text; a non-empty title matches by substring, so
		/// "Report" matches "Report - Word".
		/// </summary>
		private bool ReportWindow(IntPtr hwnd, PopupWinow lparam)
		{
			System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			StringBuilder sbWindowText;
			StringBuilder sbClassName;

			string wClass = lparam.wClass;
            string wTitle = lparam.wTitle;
			// A null title is treated as empty, so it asks for windows that have no text.
			if (wTitle == null)
				wTitle = "";
			// Capacity and maximum are both 1024, and the capacity is passed as wParam, which
			// bounds how much text the window can write into the buffer.
			sbWindowText = new StringBuilder(1024, 1024);
			SendMessage(hwnd, 0x000D, new IntPtr((int)(sbWindowText.Capacity)), sbWindowText);
			string windowText = sbWindowText.ToString();

			sbClassName = new StringBuilder(100);
			int nRet = GetClassName(hwnd, sbClassName, sbClassName.Capacity);
			// GetClassName returns 0 when it fails; that window is skipped and the walk goes on.
			if (nRet == 0)
				return true;
			string sClassName = sbClassName.ToString();

			if (sClassName.IndexOf(wClass) != -1)
			{
                if ((windowText == "" && wTitle == "") ||
                    (windowText != "" && wTitle != "" && windowText.IndexOf(wTitle) != -1))
				{
					// The match is recorded before returning false, since the caller reads the
					// result only from this field.
					m_hwndFound = hwnd;
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A popupType not handled in the switch leaves wClass empty; IndexOf("") returns 0, so
		/// every class name then matches and only the title decides.
		/// </summary>
		internal IntPtr FindApplicationWindow(string appTitle, PopupWindowType popupType)
		{
			string wClass = "";
			switch (popupType)
			{
				case PopupWindowType.MessageBox:
					wClass = "#32770";
					break;
				case PopupWindowType.Tooltip:
					wClass = "tooltips_class32";
					break;
				case PopupWindowType.Edit:
					wClass = "Edit";
					break;
				case PopupWindowType.IEFrame:
					wClass = "IEFrame";
					break;
				case PopupWindowType.MozillaUIWindowClass:
					wClass = "MozillaUIWindowClass";
					break;
				case PopupWindowType.MsWord:
					wClass = "OpusApp";
					break;
				case PopupWindowType.WindowsApplication:
					wClass = "WindowsForms10.Window.8.app.0.33c0d9d";
					break;
			}
			CallBackPtr callBackPtr = new CallBackPtr(ReportWindow);
			// Reset before enumerating so that a match from an earlier search is not returned.
			m_hwndFound = IntPtr.Zero;
			PopupWinow popupWindow = new PopupWinow(wClass, appTitle);
			// The outcome is taken from m_hwndFound, not from bRet.
			bool bRet = EnumWindows(callBackPtr, popupWindow);
			if (m_hwndFound != IntPtr.Zero)
				return m_hwndFound;
			else
				return IntPtr.Zero;
		}

        /// <summary>
        /// Same class mapping as FindApplicationWindow, but the windows searched are the children
        /// of m_hwndParent, not the top-level windows.
        /// </summary>
        public IntPtr FindPopupWindow(string titleToFind, PopupWindowType popupType)
        {
            string wClass = "";
            switch (popupType)
            {
                case PopupWindowType.MessageBox:
                    wClass = "#32770";
                    break;
				case PopupWindowType.Tooltip:
					wClass = "tooltips_class32";
					break;
				case PopupWindowType.Edit:
                    wClass = "Edit";
                    break;
                case PopupWindowType.IEFrame:
                    wClass = "IEFrame";
                    break;
				case PopupWindowType.MozillaUIWindowClass:
					wClass = "MozillaUIWindowClass";
					break;
                case PopupWindowType.MsWord:
                    wClass = "OpusApp";
                    break;
				case PopupWindowType.WindowsApplication:
					wClass = "WindowsForms10.Window.8.app.0.33c0d9d";
					break;


            }
            CallBackPtr callBackPtr = new CallBackPtr(ReportWindow);
            // Reset so that a failed search returns IntPtr.Zero and not a stale handle.
            m_hwndFound = IntPtr.Zero;
			PopupWinow popupWindow = new PopupWinow(wClass, titleToFind);
			bool bRet = EnumChildWindows(m_hwndParent, callBackPtr, popupWindow);
            if (m_hwndFound != IntPtr.Zero)
                return m_hwndFound;
            else
                return IntPtr.Zero;
        }

    }
}
