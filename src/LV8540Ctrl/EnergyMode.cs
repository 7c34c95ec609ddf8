namespace RaltaLia.Instruments.LV8540Ctrl
{
	/// <summary>
	/// LV8540/SV8530 Energy modes enumeration
	/// </summary>
	public enum EnergyMode
	{
		/// <summary>
		/// The only member, so it is also the default value, zero.
		/// </summary>
		Reset
	}
}
