namespace RaltaLia.Instruments.LV8540Ctrl
{
	/// <summary>
	/// LV8540/SV8530 power modes enumeration
	/// </summary>
	public enum PowerMode
	{
		/// <summary>
		/// The only member, so it is also the default value, zero.
		/// </summary>
		Power
	}
}
