/*
 * Holds a stage's start and end times, leaving both at 0 when the server sends no term.
 */
namespace Network
{
	using System;

	using Dalnomex.Api;
	using GameEnum;

	public class EndContentStageTermInfo
	{
		public EndContentStageTermInfo(EcStageTermResponseData data)
		{
			if (data != null)
			{
				this.start = data.start;
				this.end = data.end;
			}
		}

		public UInt64 start { get; private set; }
		public UInt64 end { get; private set; }
	}
}
