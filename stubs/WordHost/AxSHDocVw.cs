// Stand-in for AxSHDocVw, the ActiveX host of Internet Explorer's web browser control (COM, not
// here): only the NavigateComplete2 event arguments that 014's loading task carries.
namespace AxSHDocVw
{
	public class DWebBrowserEvents2_NavigateComplete2Event
	{
		public object pDisp;
		public object uRL;

		public DWebBrowserEvents2_NavigateComplete2Event(object pDisp, ref object uRL)
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
		}
	}
}
