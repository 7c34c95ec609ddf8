namespace RaltaLia.Instruments.LV8540Ctrl
{
	/// <summary>
	/// LV8540/SV8530 voltage modes enumeration
	/// </summary>
	public enum VoltageMode
	{
		/// <summary>
		/// The only member, so it is also the default value, zero.
		/// </summary>
		DC
	}
}
