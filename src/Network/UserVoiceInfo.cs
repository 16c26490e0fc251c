/*
 * Collects the voice ids from the response into a public list, which stays empty when the response
 * or its voice array is null.
 */
using System;
using System.Collections.Generic;
namespace Network
{
	public class UserVoiceInfo
	{
		public List<String> voices;

		public UserVoiceInfo( Dalnomex.Api.UserVoiceResponseDto dto )
		{
			voices = new List<String>();
			if ( dto != null && dto.voices != null ) {
				foreach ( Dalnomex.Api.UserVoiceVoicesResponseData data in dto.voices ) {
					voices.Add( data.voice_id );
				}
			}
		}
	}
}
