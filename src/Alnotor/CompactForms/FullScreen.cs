using System;
using System.Windows.Forms;

namespace Alnotor.CompactForms
{
	/// <summary>
	/// The full-screen mode of the terminal's shell.
	/// </summary>
	public static class FullScreen
	{
		internal const int SHFS_SHOWTASKBAR = 0x1;
		internal const int SHFS_HIDETASKBAR = 0x2;
		internal const int SHFS_SHOWSIPBUTTON = 0x4;
		internal const int SHFS_HIDESIPBUTTON = 0x8;
		internal const int SHFS_SHOWSTARTICON = 0x10;
		internal const int SHFS_HIDESTARTICON = 0x20;

		/// <summary>
		/// Enables or disables the shell's task bar window.
		/// </summary>
		public static void SetHHTaskBarState(bool enabled)
		{
			IntPtr taskBar = NativeMethods.FindWindow("HHTaskBar", null);
			if (taskBar != IntPtr.Zero)
			{
				NativeMethods.EnableWindow(taskBar, enabled);
			}
		}

		/// <summary>
		/// The form takes the whole screen; the task bar, SIP button and start button are hidden.
		/// </summary>
		public static void StartFullScreen(Form form)
		{
			form.FormBorderStyle = FormBorderStyle.None;
			form.WindowState = FormWindowState.Maximized;
			NativeMethods.SHFullScreen(form.Handle, SHFS_HIDETASKBAR | SHFS_HIDESIPBUTTON | SHFS_HIDESTARTICON);
			SetHHTaskBarState(false);
		}

		/// <summary>
		/// Shows the task bar, SIP button and start button again; form may be null.
		/// </summary>
		public static void StopFullScreen(Form form)
		{
			NativeMethods.SHFullScreen(form == null ? IntPtr.Zero : form.Handle, SHFS_SHOWTASKBAR | SHFS_SHOWSIPBUTTON | SHFS_SHOWSTARTICON);
			SetHHTaskBarState(true);
		}
	}

	/// <summary>
	/// The shell's bars: the soft input panel (SIP), the start button and the task bar.
	/// </summary>
	public static class BarControl
	{
		/// <summary>
		/// Whether the soft input panel is shown.
		/// </summary>
		public static bool SIPShow;

		public static void SipShowOff()
		{
			NativeMethods.SHFullScreen(IntPtr.Zero, FullScreen.SHFS_HIDESIPBUTTON);
			SIPShow = false;
		}

		public static void ShowStartButton()
		{
			NativeMethods.SHFullScreen(IntPtr.Zero, FullScreen.SHFS_SHOWSTARTICON);
		}

		public static void ShowSIP()
		{
			NativeMethods.SHFullScreen(IntPtr.Zero, FullScreen.SHFS_SHOWSIPBUTTON);
		}

		public static void ShowTaskBar()
		{
			NativeMethods.SHFullScreen(IntPtr.Zero, FullScreen.SHFS_SHOWTASKBAR);
		}
	}
}
