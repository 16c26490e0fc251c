/*
 * Carries one bool, success, as the only packed member of this response.
 */
using System;
using MsgPack.Serialization;
namespace Dalnomex.Api
{
	[Serializable]
	public class UserMarkStoreReviewResponseDto
	{
		[MessagePackMember(0)]
		public bool success;
	}
}
