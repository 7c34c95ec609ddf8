namespace RaltaLia.Instruments.LV8540Ctrl
{
	/// <summary>
	/// LV8540/SV8530 torque modes enumeration
	/// </summary>
	public enum TorqueMode
	{
		/// <summary>
		/// The only member, so it is also the default value, zero.
		/// </summary>
		None
	}
}
