using System;

namespace Dalnomex.Api
{
	/// <summary>
	/// ミッション進行レスポンスDTO; the caller reads nothing from it but its presence.
	/// </summary>
	[Serializable]
	public class MissionProceedResponseDto
	{
	}
}
