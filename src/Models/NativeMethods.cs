/*
 * Declares the Win32 calls this program uses: stock shell icons, icon handle release and window
 * showing and focus, along with their flags, ids and struct.
 */
using System;
using System.Runtime.InteropServices;

namespace DalteRix.Models {

	internal static class NativeMethods
	{
		public const int SW_SHOWNORMAL = 1;


		/// <summary>
		/// The caller sets cbSize to the size of StockIconInfo before the call. The HRESULT comes
		/// back as an IntPtr.
		/// </summary>
		[DllImport("Shell32.dll")]
		public static extern IntPtr SHGetStockIconInfo(StockIconId siid, StockIconFlags uFlags, ref StockIconInfo psii);

		[DllImport("User32.dll")]
		public static extern bool DestroyIcon(IntPtr hIcon);

		[DllImport("User32.dll")]
		public static extern Int32 ShowWindow(IntPtr hWnd, int nCmdShow);

		[DllImport("User32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);


		[Flags]
		public enum StockIconFlags
		{
			Large = 0x000000000,
			Small = 0x000000001,
			ShellSize = 0x000000004,
			/// <summary>
			/// With this flag the call fills hIcon, and that handle must later be released with
			/// DestroyIcon.
			/// </summary>
			Handle = 0x000000100,
			SystemIndex = 0x000004000,
			LinkOverlay = 0x000008000,
			Selected = 0x000010000
		}

		public enum StockIconId
		{
			SIID_HELP = 23,
			SIID_WARNING = 78,
			SIID_INFO = 79,
			SIID_ERROR = 80,
		};

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct StockIconInfo
		{
			public UInt32 cbSize;
			public IntPtr hIcon;
			public Int32 iSysImageIndex;
			public Int32 iIcon;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szPath;
		}
	};
} // DalteRix.Models
