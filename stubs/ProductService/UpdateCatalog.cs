// Stand-in for the product web service: the update packages it offers, one zip file each.
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace LorroMex.PelveLix.Client.Stubs
{
	/// <summary>
	/// The update packages in one folder. A package is a zip file named <c>&lt;file&gt;_&lt;version&gt;.zip</c>:
	/// file is the component key the client reports (an exe or dll of the application folder, or
	/// Definitions.dat), version is the version the package brings, and the zip holds the files that
	/// AppStarter copies into place. Its release date is the zip's last write time.
	/// </summary>
	internal sealed class UpdateCatalog
	{
		/// <summary>
		/// The folder of packages.
		/// </summary>
		private readonly string _folder;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="folder">The folder of packages.</param>
		public UpdateCatalog(string folder)
		{
			_folder = folder;
		}

		/// <summary>
		/// Finds a package by its file name.
		/// </summary>
		/// <param name="name">The file name.</param>
		/// <returns>The package's path, or null.</returns>
		public string Find(string name)
		{
			string file = Path.Combine(_folder, name);
			if(name.Length == 0 || Path.GetFileName(name) != name || !name.EndsWith(".zip", StringComparison.OrdinalIgnoreCase) || !File.Exists(file))
			{
				return null;
			}
			return file;
		}

		/// <summary>
		/// Answers an update request (updateRequest with fileInfo key/version) with an updateResponse
		/// holding, for each reported component, the newest package that is newer than its version.
		/// </summary>
		/// <param name="requestXml">The update request.</param>
		/// <param name="baseUrl">The scheme and authority the client reached this server by.</param>
		/// <returns>The update response.</returns>
		public string CheckUpdates(string requestXml, string baseUrl)
		{
			XmlDocument request = new XmlDocument();
			request.XmlResolver = null;
			request.LoadXml(requestXml);
			if(request.DocumentElement.LocalName != "updateRequest")
			{
				throw new ArgumentException("Not an update request.");
			}

			StringBuilder output = new StringBuilder();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.OmitXmlDeclaration = true;
			using(XmlWriter writer = XmlWriter.Create(output, settings))
			{
				writer.WriteStartElement("updateResponse");
				foreach(XmlNode node in request.DocumentElement.ChildNodes)
				{
					Version current;
					string key = Attribute(node, "key");
					if(node.LocalName != "fileInfo" || key == null || !Version.TryParse(Attribute(node, "version"), out current))
					{
						continue;
					}

					Version version;
					FileInfo package = Newest(key, current, out version);
					if(package != null)
					{
						byte[] data = File.ReadAllBytes(package.FullName);
						writer.WriteStartElement("fileInfo");
						writer.WriteAttributeString("file", key);
						writer.WriteAttributeString("version", version.ToString());
						writer.WriteAttributeString("releaseDate", package.LastWriteTime.ToString("s", CultureInfo.InvariantCulture));
						writer.WriteAttributeString("length", data.Length.ToString(CultureInfo.InvariantCulture));
						writer.WriteAttributeString("url", baseUrl + Program.UpdatesPath + Uri.EscapeDataString(package.Name));
						using(MD5 md5 = MD5.Create())
						{
							writer.WriteAttributeString("hash", Convert.ToBase64String(md5.ComputeHash(data)));
						}
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
			}
			return output.ToString();
		}

		/// <summary>
		/// Gets an attribute by its local name; the client qualifies them with the request's namespace.
		/// </summary>
		/// <param name="node">The element.</param>
		/// <param name="name">The local name.</param>
		/// <returns>The value, or null.</returns>
		private static string Attribute(XmlNode node, string name)
		{
			if(node.Attributes != null)
			{
				foreach(XmlAttribute attribute in node.Attributes)
				{
					if(attribute.LocalName == name)
					{
						return attribute.Value;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Finds the newest package of a component that is newer than a version.
		/// </summary>
		/// <param name="key">The component key, compared without regard to case.</param>
		/// <param name="current">The client's version.</param>
		/// <param name="version">The package's version.</param>
		/// <returns>The package, or null.</returns>
		private FileInfo Newest(string key, Version current, out Version version)
		{
			FileInfo newest = null;
			version = current;
			foreach(FileInfo package in new DirectoryInfo(_folder).GetFiles("*.zip"))
			{
				string name = Path.GetFileNameWithoutExtension(package.Name);
				int separator = name.LastIndexOf('_');
				Version candidate;
				if(separator > 0 && String.Equals(name.Substring(0, separator), key, StringComparison.OrdinalIgnoreCase) &&
					Version.TryParse(name.Substring(separator + 1), out candidate) && candidate > version)
				{
					newest = package;
					version = candidate;
				}
			}
			return newest;
		}
	}
}
