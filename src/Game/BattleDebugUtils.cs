/*
 * Builds fixed relative paths for battle debug data and parameter config files, and moves objects
 * to and from JSON text with JsonFx, reading and writing whole files. Path properties join
 * constant segments with "/", so DataDir feeds BuildPath and ParameterConfigDir feeds
 * ParameterConfigPath. GetDataFromPath chains ReadDataFile into JsonToData. A missing file or
 * empty path becomes an empty string instead of an exception.
 */
namespace Game
{
	using JsonFx.Json;
	using System.IO;
	using System.Text;

	public class BattleDebugUtils
	{
		public BattleDebugUtils()
		{
		}

		static string parentPath = "dalnomex_battle_debug";
		/// <summary>
		/// The separator is always "/", whatever the platform's own directory separator is.
		/// </summary>
		static string pathSep = "/";
		static string dataDir = "data";
		static string dataFile = "dalnomex_battle_data";
		static string paramConfigDir = "param";
		static string paramConfigPath = "parameter_config_mode";

		/// <summary>
		/// Relative path "dalnomex_battle_debug/data", with no trailing separator.
		/// </summary>
		public static string DataDir
		{
			get
			{
				StringBuilder builder = new StringBuilder();
				builder.Append(parentPath);
				builder.Append(pathSep);
				builder.Append(dataDir);
				return builder.ToString();
			}
		}

		/// <summary>
		/// Gives "dalnomex_battle_debug/data/dalnomex_battle_data". The file name has no extension.
		/// </summary>
		public static string BuildPath
		{
			get
			{
				StringBuilder builder = new StringBuilder();
				builder.Append(DataDir);
				builder.Append(pathSep);
				builder.Append(dataFile);
				return builder.ToString();
			}
		}

		public static string ParameterConfigDir
		{
			get
			{
				StringBuilder builder = new StringBuilder();
				builder.Append(parentPath);
				builder.Append(pathSep);
				builder.Append(paramConfigDir);
				return builder.ToString();
			}
		}

		/// <summary>
		/// Gives "dalnomex_battle_debug/param/parameter_config_mode", built on ParameterConfigDir;
		/// like the data file, it has no extension.
		/// </summary>
		public static string ParameterConfigPath
		{
			get
			{
				StringBuilder builder = new StringBuilder();
				builder.Append(ParameterConfigDir);
				builder.Append(pathSep);
				builder.Append(paramConfigPath);
				return builder.ToString();
			}
		}

		public static string DataFileName
		{
			get
			{
				return dataFile;
			}
		}

		/// <summary>
		/// A null argument and an empty serializer result both return string.Empty, so callers
		/// cannot tell the two apart.
		/// </summary>
		public static string DataToJson<T>(T data)
		{
			if (data == null)
			{
				return string.Empty;
			}

			string jsonData = JsonWriter.Serialize(data);
			if (string.IsNullOrEmpty(jsonData))
			{
				return string.Empty;
			}
			return jsonData;
		}

		/// <summary>
		/// Reads the whole file in one call; a null or empty path, or a file that is not there,
		/// returns an empty string.
		/// </summary>
		public static string ReadDataFile(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return string.Empty;
			}

			if (!File.Exists(path))
			{
				return string.Empty;
			}

			string data = string.Empty;
			using (StreamReader reader = new StreamReader(path))
			{
				data = reader.ReadToEnd();
			}
			return data;
		}

		/// <summary>
		/// Replaces any existing content, because append is false. A null or empty path writes
		/// nothing. The directory must already exist, or StreamWriter throws.
		/// </summary>
		public static void CreateDataFile(string path, string data)
		{
			if (string.IsNullOrEmpty(path))
			{
				return;
			}

			using (StreamWriter writer = new StreamWriter(path, false))
			{
				writer.Write(data);
			}
		}

		/// <summary>
		/// Passes the text straight to JsonReader with no checks of its own.
		/// </summary>
		public static T JsonToData<T>(string json)
		{
			T data = JsonReader.Deserialize<T>(json);
			return data;
		}

		/// <summary>
		/// When the file is missing, the empty string from ReadDataFile still goes on to
		/// JsonToData.
		/// </summary>
		public static T GetDataFromPath<T>(string path)
		{
			string data = ReadDataFile(path);
			return JsonToData<T>(data);
		}
	}
}
