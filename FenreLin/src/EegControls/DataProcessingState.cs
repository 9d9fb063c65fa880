namespace FenreLin.EegControls
{
	/// <summary>
	/// Where a processing node or exam component stands: reset, running or paused.
	/// </summary>
	public enum DataProcessingState { Reset, Running, Paused };
}
