using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// The Windows folders, taken from the environment variables Windows sets, and file checks.
	/// </summary>
	public sealed class FSHelper
	{
		private FSHelper()
		{
		}

		/// <summary>Gets the Windows folder (%windir%).</summary>
		public static string Windows
		{
			get { return FromEnvironment("windir", Environment.GetFolderPath(Environment.SpecialFolder.Windows)); }
		}

		/// <summary>Gets the system folder, system32 under the Windows folder.</summary>
		public static string SystemDirectory
		{
			get { return FromEnvironment("windir", null) == null ? Environment.SystemDirectory : Path.Combine(Windows, "system32"); }
		}

		/// <summary>Gets the Program Files folder (%ProgramFiles%).</summary>
		public static string ProgramFiles
		{
			get { return FromEnvironment("ProgramFiles", Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)); }
		}

		/// <summary>Gets the Common Files folder (%CommonProgramFiles%).</summary>
		public static string CommonFiles
		{
			get { return FromEnvironment("CommonProgramFiles", Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles)); }
		}

		/// <summary>Gets the root folder of the system drive (%SystemDrive% plus a separator).</summary>
		public static string SystemDriveRoot
		{
			get
			{
				string drive = FromEnvironment("SystemDrive", null);
				if (drive == null)
				{
					return Path.GetPathRoot(Path.GetTempPath());
				}
				return drive.EndsWith("\\") || drive.EndsWith("/") ? drive : drive + Path.DirectorySeparatorChar;
			}
		}

		/// <summary>Gets the user's temp folder (%TEMP%).</summary>
		public static string Temp
		{
			get { return FromEnvironment("TEMP", Path.GetTempPath()); }
		}

		private static string FromEnvironment(string variable, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(variable);
			return StringHelper.IsBlank(value) ? fallback : value;
		}

		/// <summary>True if the file exists; false for a blank path.</summary>
		public static bool FileExists(string path)
		{
			return !StringHelper.IsBlank(path) && File.Exists(path);
		}

		/// <summary>True if the folder exists; false for a blank path.</summary>
		public static bool DirectoryExists(string path)
		{
			return !StringHelper.IsBlank(path) && Directory.Exists(path);
		}

		/// <summary>Deletes a file, read-only or not.</summary>
		public static void DeleteFile(string path)
		{
			File.SetAttributes(path, FileAttributes.Normal);
			File.Delete(path);
		}

		/// <summary>Gets the MD5 hash of the data.</summary>
		public static byte[] GenerateHash(byte[] data)
		{
			using (MD5 md5 = MD5.Create())
			{
				return md5.ComputeHash(data);
			}
		}

		/// <summary>True if the MD5 hash of the whole file equals the hash; false when the file cannot be read.</summary>
		public static bool IsHashMatched(string path, byte[] hash)
		{
			try
			{
				using (MD5 md5 = MD5.Create())
				using (FileStream stream = File.OpenRead(path))
				{
					byte[] fileHash = md5.ComputeHash(stream);
					if (hash == null || hash.Length != fileHash.Length)
					{
						return false;
					}
					for (int i = 0; i < hash.Length; i++)
					{
						if (hash[i] != fileHash[i])
						{
							return false;
						}
					}
					return true;
				}
			}
			catch (Exception e)
			{
				DebugLogger.WriteException(e);
				return false;
			}
		}

		/// <summary>
		/// Gets the 8.3 form of a path; where there is none (as on file systems without short names) the path itself.
		/// </summary>
		public static string ConvertToShortName(string path)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT && !StringHelper.IsBlank(path))
			{
				StringBuilder shortName = new StringBuilder(260);
				if (GetShortPathName(path, shortName, shortName.Capacity) > 0)
				{
					return shortName.ToString();
				}
			}
			return path;
		}

		/// <summary>
		/// Turns a path as the registry holds it (quoted, a file: URL, with %variables%) into a plain file path.
		/// </summary>
		public static string FormatPath(string value)
		{
			if (StringHelper.IsBlank(value))
			{
				return string.Empty;
			}
			string path = Environment.ExpandEnvironmentVariables(value.Trim().Trim('"'));
			Uri uri;
			if (Uri.TryCreate(path, UriKind.Absolute, out uri) && uri.IsFile)
			{
				path = uri.LocalPath;
			}
			return path.Replace('\\', Path.DirectorySeparatorChar);
		}

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		private static extern int GetShortPathName(string longPath, StringBuilder shortPath, int bufferSize);
	}
}
