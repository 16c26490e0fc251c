/*
 * Builds CSV text on a StringBuilder. Append writes one escaped field followed by a comma, and
 * AppendLine writes an escaped value and ends the row. Every call returns the builder, so calls
 * can be chained.
 */
using System;
using System.Text;

namespace Game.Log
{
	public class CsvStringBuilder
	{
		public CsvStringBuilder() : this(256)
		{
		}

		public CsvStringBuilder(int capacity)
		{
			this.InternalBuilder = new StringBuilder(capacity);
		}

		public StringBuilder InternalBuilder { get; private set; }

		public CsvStringBuilder Appends(params object[] objs)
		{
			if (Utility.IsNullOrEmpty<object>(objs))
			{
				return this;
			}
			foreach (object str in objs)
			{
				this.Append(str);
			}
			return this;
		}

		public CsvStringBuilder Append()
		{
			this.Append(string.Empty);
			return this;
		}

		public CsvStringBuilder Append(object str)
		{
			// Every field gets a comma after it, so a row built only with Append ends in a comma.
			this.InternalBuilder.Append(CsvStringBuilder.ToCsvValue(str)).Append(",");
			return this;
		}

		public CsvStringBuilder AppendLine()
		{
			this.InternalBuilder.AppendLine(string.Empty);
			return this;
		}

		public CsvStringBuilder AppendLine(object str)
		{
			this.InternalBuilder.AppendLine(CsvStringBuilder.ToCsvValue(str));
			return this;
		}

		public CsvStringBuilder AppendFormat(string format, params object[] param)
		{
			this.InternalBuilder.AppendFormat(format, param);
			return this;
		}

		public static string ToCsvValue(object obj)
		{
			if (obj == null)
			{
				return string.Empty;
			}
			string text = obj.ToString();
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			bool needsQuotes = false;
			// Quotes are doubled before the value is wrapped, so the outer quotes added below are
			// not doubled. For example, a"b becomes "a""b".
			if (text.Contains("\""))
			{
				text = text.Replace("\"", "\"\"");
				needsQuotes = true;
			}
			if (text.Contains(","))
			{
				needsQuotes = true;
			}
			if (needsQuotes)
			{
				// text.Length still refers to the string before the opening quote was added, so
				// position Length + 1 is the end of the new string.
				text = text.Insert(0, "\"").Insert(text.Length + 1, "\"");
			}
			return text;
		}

		public override string ToString()
		{
			return this.InternalBuilder.ToString();
		}
	}
}
