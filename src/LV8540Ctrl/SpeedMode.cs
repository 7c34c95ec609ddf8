namespace RaltaLia.Instruments.LV8540Ctrl
{
	/// <summary>
	/// LV8540/SV8530 speed modes enumeration
	/// </summary>
	public enum SpeedMode
	{
		/// <summary>
		/// The only member, so it is also the default value, zero.
		/// </summary>
		None
	}
}
