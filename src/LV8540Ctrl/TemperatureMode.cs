namespace RaltaLia.Instruments.LV8540Ctrl
{
	/// <summary>
	/// LV8540/SV8530 temperature modes enumeration
	/// </summary>
	public enum TemperatureMode
	{
		/// <summary>
		/// The only member, so it is also the default value, zero.
		/// </summary>
		C
	}
}
