namespace FenreLin.AData
{
	/// <summary>
	/// Summary description for Settings.
	/// </summary>
	public abstract class Settings
	{
		#region methods

		/// <summary>
		/// creates a copy of the current settings
		/// </summary>
		public abstract Settings CreateCopy();

		/// <summary>
		/// popups a dialog for editing the settings
		/// returns a new settings object, which is this.CreateCopy() & any changes by user
		/// </summary>
		/// <returns>returns this.CreateCopy() & any changes by user</returns>
		public abstract Settings Edit();
		#endregion
	}
}
