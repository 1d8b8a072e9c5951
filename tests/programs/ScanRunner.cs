using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using LorroMex.PelveLix.Client.Common;
using LorroMex.PelveLix.Client.CustomActions;

/// <summary>A random-folder action looking for the one file whose length and MD5 (Base64) the test gives.</summary>
public sealed class HashedFolder : ProgramFilesRandomFolder
{
	protected override long[] FileLengths
	{
		get { return new long[] { long.Parse(Environment.GetEnvironmentVariable("SWK_LENGTH")) }; }
	}

	protected override byte[][] FileHashs
	{
		get { return new byte[][] { Convert.FromBase64String(Environment.GetEnvironmentVariable("SWK_HASH")) }; }
	}
}

/// <summary>
/// Runs a custom action as the scan engine does, in a process whose HOME, registry and Windows folders the test
/// chose: Common.dll from bin/, the custom actions loaded from bin/CustomActions/. Arguments: the class name, then
/// steps "set:Hive|key|name|value", "scan", "clean", "get:Hive|key|name"; each step prints its result.
/// </summary>
public static class ScanRunner
{
	public static void Main(string[] args)
	{
		string bin = Environment.GetEnvironmentVariable("SWK_BIN");
		AppDomain.CurrentDomain.AssemblyResolve += delegate(object sender, ResolveEventArgs e)
		{
			string name = new AssemblyName(e.Name).Name + ".dll";
			string path = File.Exists(Path.Combine(bin, name)) ? Path.Combine(bin, name) : Path.Combine(bin, "CustomActions", name);
			return File.Exists(path) ? Assembly.LoadFrom(path) : null;
		};
		Run(args);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static void Run(string[] args)
	{
		Type type = typeof(HashedFolder).Assembly.GetType(args[0]) ?? typeof(CustomAction).Assembly.GetType("LorroMex.PelveLix.Client.CustomActions." + args[0], true);
		ICustomAction action = (ICustomAction)Activator.CreateInstance(type);
		for (int i = 1; i < args.Length; i++)
		{
			string[] parts = args[i].Substring(args[i].IndexOf(':') + 1).Split('|');
			if (args[i].StartsWith("set:"))
			{
				using (RegistryKey key = Open(parts[0]).CreateSubKey(parts[1]))
				{
					if (parts.Length > 2)
					{
						key.SetValue(parts[2], parts[3]);
					}
				}
			}
			else if (args[i].StartsWith("get:"))
			{
				using (RegistryKey key = Open(parts[0]).OpenSubKey(parts[1]))
				{
					Console.WriteLine("value " + key.GetValue(parts[2]));
				}
			}
			else if (args[i] == "clean")
			{
				Console.WriteLine("clean " + action.Clean(null));
			}
			else
			{
				Print(action.Scan());
			}
		}
	}

	private static RegistryKey Open(string hive)
	{
		return RegistryKey.OpenBaseKey((RegistryHive)Enum.Parse(typeof(RegistryHive), hive), RegistryView.Default);
	}

	private static void Print(IActionCollection actions)
	{
		if (actions == null || actions.IsEmpty)
		{
			Console.WriteLine("none");
			return;
		}
		for (int i = 0; i < actions.Count; i++)
		{
			IProcessAction process = actions[i] as IProcessAction;
			IFileSystemAction folder = actions[i] as IFileSystemAction;
			IRegistryAction registry = actions[i] as IRegistryAction;
			string line = process != null ? "process " + process.FileLocation : "";
			if (folder != null)
			{
				line = "folder " + folder.Path + " :";
				for (int j = 0; j < folder.FileEntries.Count; j++)
				{
					line += " " + folder.FileEntries[j].Name;
				}
			}
			if (registry != null)
			{
				line = "registry " + registry.Hive + "\\" + registry.Path + " :";
				for (int j = 0; j < registry.Keys.Count; j++)
				{
					line += " " + registry.Keys[j].Key;
				}
			}
			Console.WriteLine(line);
		}
	}
}
