// Stand-ins for the terminal's device layer, which this machine does not have: NativeMethods for
// the terminal's OS API (no shell task bar window exists here, so FindWindow finds none),
// CommonDevice for the terminal's hardware buttons, ConnectionManager for its network
// connections, and LMA for the licence agent, which holds no licence here.
using System;

namespace Alnotor
{
	public static class NativeMethods
	{
		/// <summary>Stand-in: the terminal's keys all reach the program; nothing to do here.</summary>
		public static void AllKeys(bool all)
		{
		}

		public static bool SetForegroundWindow(IntPtr window)
		{
			return window != IntPtr.Zero;
		}

		/// <summary>Stand-in: no shell bars to show or hide here.</summary>
		public static bool SHFullScreen(IntPtr window, int state)
		{
			return true;
		}

		/// <summary>Stand-in: no shell windows here, so none is found.</summary>
		public static IntPtr FindWindow(string className, string windowName)
		{
			return IntPtr.Zero;
		}

		public static bool EnableWindow(IntPtr window, bool enable)
		{
			return false;
		}
	}

	/// <summary>Stand-in for the terminal's hardware: no call button to block here.</summary>
	public static class CommonDevice
	{
		public static void BlockCallButton(bool block)
		{
		}

		public static void DisposeAll()
		{
		}
	}

	/// <summary>Stand-in for the terminal's network connections: none are held here.</summary>
	public static class ConnectionManager
	{
		public static void Dispose()
		{
		}
	}

	/// <summary>Stand-in for the licence agent: it holds no licence, so there is none to release.</summary>
	public static class LMA
	{
		public static void Release()
		{
		}
	}
}
