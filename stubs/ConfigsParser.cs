// Stand-in for the template's config reader (AMConfigsParser): reads the project's two JSON config files from Configs/.
using System;
using System.IO;
using System.Text.Json;

namespace AMConfigsParser
{
	public class AMProjectInfo
	{
		public string[] availableLanguages;
	}

	public class AMBuildParams
	{
		public string[] language;
	}

	public static class AMParseJsonConfig
	{
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Configs");

		public static AMProjectInfo GetAMProjectInfo () { return Read<AMProjectInfo>("AMProjectInfo.json"); }
		public static AMBuildParams GetAMBuildParams () { return Read<AMBuildParams>("AMBuildParams.json"); }

		// Null when the file is missing.
		static T Read<T> (string file) where T : class
		{
			string path = Path.Combine(folder, file);
			if (!File.Exists(path)) return null;
			return JsonSerializer.Deserialize<T>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true });
		}
	}
}
