namespace EegAnalyzersB
{
	/// <summary>
	/// How the electrodes of a head box are named: by the 10-20 system or by number.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public enum ElectrodeBoxType
	{
		TenTwenty,
		NumericHuman,
		NumericRat
	}
}
