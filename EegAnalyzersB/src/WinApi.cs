using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace EegAnalyzers.InverseSoft
{
	/// <summary>
	/// The analyzers' operating-system helper: processes, module path, current directory, text files
	/// and named semaphores are done with .NET, so they work on every platform. Window parenting,
	/// window rectangles and window captions need Windows' user32; elsewhere SetParent and
	/// GetWindowRect throw PlatformNotSupportedException and GetFilePathByCaption finds no window.
	/// </summary>
	[ComVisible(false)]
	public class WinApi
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		public const uint WAIT_OBJECT_0 = 0;
		public const uint WAIT_TIMEOUT = 0x102;

		private static Dictionary<uint, Semaphore> s_semaphores = new Dictionary<uint, Semaphore>();
		private static uint s_lastHandle = 0;

		[DllImport("user32.dll", EntryPoint = "SetParent")]
		private static extern IntPtr User32SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

		[DllImport("user32.dll", EntryPoint = "GetWindowRect")]
		private static extern bool User32GetWindowRect(IntPtr hWnd, ref RECT rect);

		[DllImport("user32.dll", EntryPoint = "EnumWindows")]
		private static extern bool User32EnumWindows(EnumWindowsProc callback, IntPtr lParam);

		[DllImport("user32.dll", EntryPoint = "GetWindowText", CharSet = CharSet.Unicode)]
		private static extern int User32GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);

		private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

		private static bool IsWindows
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
		}

		private static void NeedWindows(string what)
		{
			if (!IsWindows)
				throw new PlatformNotSupportedException(what + " needs Windows' user32; this platform has no such window.");
		}

		/// <summary>
		/// Writes the path of the running program into buffer (one byte per character) and returns its length.
		/// </summary>
		public static uint GetModuleFileName(uint hModule, byte[] buffer, uint size)
		{
			string path = Process.GetCurrentProcess().MainModule.FileName;
			// Under Mono the main module is the runtime itself; the program is the entry assembly.
			if (System.Reflection.Assembly.GetEntryAssembly() != null)
				path = System.Reflection.Assembly.GetEntryAssembly().Location;
			return CopyToBuffer(path, buffer, size);
		}

		/// <summary>
		/// Writes the current directory into buffer (one byte per character) and returns its length.
		/// </summary>
		public static uint GetCurrentDirectory(uint size, byte[] buffer)
		{
			return CopyToBuffer(Directory.GetCurrentDirectory(), buffer, size);
		}

		private static uint CopyToBuffer(string text, byte[] buffer, uint size)
		{
			uint n = (uint)Math.Min(text.Length, Math.Min(size, buffer.Length));
			for (int i = 0; i < n; i++)
				buffer[i] = (byte)text[i];
			return n;
		}

		public static uint SetParent(uint hWndChild, uint hWndNewParent)
		{
			NeedWindows("SetParent (window parenting)");
			return (uint)User32SetParent(new IntPtr(hWndChild), new IntPtr(hWndNewParent)).ToInt32();
		}

		public static bool GetWindowRect(uint hWnd, ref RECT rect)
		{
			NeedWindows("GetWindowRect");
			return User32GetWindowRect(new IntPtr(hWnd), ref rect);
		}

		/// <summary>
		/// Finds a top-level window whose caption is prefix + path + postfix and returns that path.
		/// Without Windows there are no such captions to read: it says so in the trace and finds none.
		/// </summary>
		public static string GetFilePathByCaption(string prefix, string postfix)
		{
			if (!IsWindows)
			{
				Trace.WriteLine("GetFilePathByCaption: window captions need Windows' user32; none is read here.");
				return null;
			}
			string found = null;
			User32EnumWindows(delegate(IntPtr hWnd, IntPtr lParam)
			{
				StringBuilder sb = new StringBuilder(1024);
				User32GetWindowText(hWnd, sb, sb.Capacity);
				string caption = sb.ToString();
				if (!caption.StartsWith(prefix))
					return true;
				int end = caption.IndexOf(postfix, prefix.Length);
				found = end < 0 ? caption.Substring(prefix.Length) : caption.Substring(prefix.Length, end - prefix.Length);
				return false;
			}, IntPtr.Zero);
			return found;
		}

		/// <summary>
		/// Starts fileName with arguments; with wait, returns after it has exited.
		/// </summary>
		public static bool StartProcess(string fileName, string arguments, bool wait)
		{
			try
			{
				Process process = Process.Start(fileName, arguments);
				if (wait && process != null)
					process.WaitForExit();
				return process != null;
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message);
				return false;
			}
		}

		public static bool StartModule(string filePath)
		{
			return StartProcess(filePath, "", false);
		}

		/// <summary>
		/// True if a process of that name (file name without ".exe") runs.
		/// </summary>
		public static bool IsProcessRunning(string processName)
		{
			if (Process.GetProcessesByName(processName).Length > 0)
				return true;
			// Mono runs a .NET program as "mono Name.exe": the name is on its command line.
			foreach (Process p in Process.GetProcesses())
			{
				try
				{
					foreach (string arg in File.ReadAllText("/proc/" + p.Id + "/cmdline").Split('\0'))
						if (arg.EndsWith(".exe") && Path.GetFileNameWithoutExtension(arg) == processName)
							return true;
				}
				catch (Exception) { }
			}
			return false;
		}

		public static bool CreateTextFile(string filePath, string text)
		{
			try
			{
				File.WriteAllText(filePath, text);
				return true;
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.Message);
				return false;
			}
		}

		public static uint CreateSemaphore(object attributes, int initialCount, int maximumCount, string name)
		{
			Semaphore semaphore = new Semaphore(initialCount, maximumCount, name);
			lock (s_semaphores)
			{
				s_semaphores[++s_lastHandle] = semaphore;
				return s_lastHandle;
			}
		}

		public static uint WaitForSingleObject(uint handle, int milliseconds)
		{
			Semaphore semaphore;
			lock (s_semaphores)
				semaphore = s_semaphores[handle];
			return semaphore.WaitOne(milliseconds) ? WAIT_OBJECT_0 : WAIT_TIMEOUT;
		}

		public static bool CloseHandle(uint handle)
		{
			lock (s_semaphores)
			{
				Semaphore semaphore;
				if (!s_semaphores.TryGetValue(handle, out semaphore))
					return false;
				s_semaphores.Remove(handle);
				semaphore.Close();
				return true;
			}
		}
	}
}
