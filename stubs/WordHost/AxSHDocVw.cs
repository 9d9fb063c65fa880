// Stand-in for AxSHDocVw, the ActiveX host of Internet Explorer's web browser control (COM, not
// here): only the NavigateComplete2 event arguments type that 014's loading task carries (as null).
namespace AxSHDocVw
{
	public class DWebBrowserEvents2_NavigateComplete2Event
	{
	}
}
