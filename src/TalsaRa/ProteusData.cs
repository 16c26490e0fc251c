namespace TalsaRa
{
	/// <summary>
	/// Session values of the Proteus connection that pages outside the API (web views) send too.
	/// </summary>
	public static class ProteusData
	{
		/// <summary>
		/// The access ticket of the logged-in session; empty until one is set.
		/// </summary>
		public static string AccessToken { get; set; } = string.Empty;
	}
}
