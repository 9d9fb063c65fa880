namespace WindowFinder
{
	/// <summary>
	/// Kind of window WindowFinder looks for; each stands for one window class.
	/// </summary>
	public enum PopupWindowType
	{
		MessageBox,
		Tooltip,
		Edit,
		IEFrame,
		MozillaUIWindowClass,
		MsWord,
		WindowsApplication
	}
}
