using System;

namespace Dalnomex.Api
{
	/// <summary>
	/// 称号選択レスポンスDTO; nothing reads a member of it.
	/// </summary>
	[Serializable]
	public class HonorSelectResponseDto
	{
	}
}
