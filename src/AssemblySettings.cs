using System.Collections;
using System.Configuration;
using System.Reflection;
using System.IO;
using System.Xml;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Provides assemblies an interface to retrieve the settings
	/// they stored in their xml.config files.
	/// </summary>
	public class AssemblySettings
	{
		private IDictionary settings;

		/// <summary>
		/// constructor - default, uses the calling assembly
		/// </summary>
		public AssemblySettings() : this(Assembly.GetCallingAssembly())
		{
		}

		/// <summary>
		/// constructor - specify an assembly to get settings for
		/// <param name="asm">Assembly object for the xml file</param>
		/// </summary>
		public AssemblySettings(Assembly asm)
		{
			// Null when the config file is missing, unreadable or has no assemblySettings element;
			// the indexer handles this.
			settings = GetConfig(asm);
		}

		/// <summary>
		/// indexer for get value that corresponds with a given key string
		/// returns empty string if no such key
		/// </summary>
		public string this[string key]
		{
			get
			{
				string cand = null;
				if(settings != null)
				{
					cand = settings[key] as string;
				}
				// Missing keys, non-string values and a missing file all yield an empty string,
				// never null.
				return cand == null ? "" : cand;
			}
		}

		/// <summary>
		/// get the xml.config file for the assembly from which the method
		/// is called - can only be called from a method i an assembly that 
		/// has an xml.config file
		/// </summary>
		public static IDictionary GetConfig()
		{
			// GetCallingAssembly here resolves to the caller of this method, so the file read
			// belongs to that caller's assembly.
			return GetConfig(Assembly.GetCallingAssembly());
		}


		/// <summary>
		/// get the xml.config file for the <param name="asm">Assembly object for the xml file</param>
		/// <returns>The settings dictionary</returns>
		/// </summary>
		public static IDictionary GetConfig(Assembly asm)
		{
			try
			{
				// CodeBase is a URI string; the config file is expected beside the assembly with
				// ".config" appended to its full file name.
				string cfgPath = asm.CodeBase + ".config";

				XmlDocument doc = new XmlDocument();
				XmlTextReader reader = new XmlTextReader(cfgPath);
				// Disables external resolution, so DTDs and external entities in the file are not
				// fetched.
				reader.XmlResolver = null;
				doc.Load(reader);

				XmlNodeList nlst = doc.GetElementsByTagName("assemblySettings");
				foreach (XmlNode node in nlst)
				{
					// Only the first assemblySettings element is used; later ones are ignored.
					if (node.LocalName == "assemblySettings")
					{
						DictionarySectionHandler h = new DictionarySectionHandler();
						return h.Create(null, null, node) as IDictionary;
					}
				}
			}
			catch
			{
			}
			// Any failure, including a missing or malformed file, yields null rather than an
			// exception.
			return null;
		}
	}
}
