namespace RaltaLia.Instruments.LV8540Ctrl
{
	/// <summary>
	/// LV8540/SV8530 current modes enumeration
	/// </summary>
	public enum CurrentMode
	{
		/// <summary>
		/// The only member, so it is also the default value, zero.
		/// </summary>
		DC
	}
}
