using System.Text;

/// <summary>
/// JSON text helpers for logs.
/// </summary>
public static class JsonHelper
{
	private const string INDENT = "  ";

	/// <summary>
	/// Lays JSON text out one member per line, indented by depth. Text inside strings is kept as
	/// it is; whitespace outside them is dropped.
	/// </summary>
	public static string FormatJson(string json)
	{
		if (string.IsNullOrEmpty(json))
		{
			return json;
		}
		var sb = new StringBuilder();
		int depth = 0;
		bool inString = false;
		for (int i = 0; i < json.Length; i++)
		{
			char c = json[i];
			if (inString)
			{
				sb.Append(c);
				if (c == '\\' && i + 1 < json.Length)
				{
					sb.Append(json[++i]);
				}
				else if (c == '"')
				{
					inString = false;
				}
				continue;
			}
			switch (c)
			{
			case '"':
				inString = true;
				sb.Append(c);
				break;
			case '{':
			case '[':
				sb.Append(c);
				NewLine(sb, ++depth);
				break;
			case '}':
			case ']':
				NewLine(sb, --depth);
				sb.Append(c);
				break;
			case ',':
				sb.Append(c);
				NewLine(sb, depth);
				break;
			case ':':
				sb.Append(": ");
				break;
			default:
				if (!char.IsWhiteSpace(c))
				{
					sb.Append(c);
				}
				break;
			}
		}
		return sb.ToString();
	}

	private static void NewLine(StringBuilder sb, int depth)
	{
		sb.Append('\n');
		for (int i = 0; i < depth; i++)
		{
			sb.Append(INDENT);
		}
	}
}
