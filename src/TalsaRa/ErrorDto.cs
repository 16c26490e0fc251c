/*
 * Serializable error record of code, message and detail, with a ToString that prints all three.
 */
using System;

namespace TalsaRa
{
	[Serializable]
	public class ErrorDto
	{
		public string code;
		public string message;
		public string detail;

		public ErrorDto ()
		{
		}

		public override string ToString ()
		{
			return string.Format ("[ErrorDto: code={0}, message={1}, detail={2}]", code, message, detail);
		}
	}
}
