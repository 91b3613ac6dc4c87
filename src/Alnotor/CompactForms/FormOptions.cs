namespace Alnotor.CompactForms
{
	/// <summary>
	/// The window options, set from settings.xml at startup.
	/// </summary>
	public static class FormOptions
	{
		public static OSVersion OSVersion = OSVersion.WM;

		/// <summary>
		/// The program takes the whole screen and the shell is locked.
		/// </summary>
		public static bool Kiosk;

		/// <summary>
		/// The shell's start button is hidden.
		/// </summary>
		public static bool NoStartBtn;
	}

	/// <summary>
	/// The terminal's system: Windows Mobile or a custom one.
	/// </summary>
	public enum OSVersion
	{
		WM,
		Custom
	}

	public static class FormControl
	{
		/// <summary>
		/// The forms show no menu.
		/// </summary>
		public static bool NoMenuMode;
	}
}
