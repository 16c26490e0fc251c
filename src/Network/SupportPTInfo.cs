/*
 * Exposes the supporter point check response as read-only values.
 */
using UnityEngine;

using Dalnomex.Api;

namespace Network
{
	public class SupportPTInfo
	{

		public SupportPTInfo (SupporterCheckResponseDto dto)
		{
			_dto = dto;
		}
		
		private SupporterCheckResponseDto _dto{ get; set; }
		
		public int count { get { return _dto.count; } }
		public bool isOverflow { get { return _dto.is_overflow; } }
		public int gainPoint { get { return _dto.gain_point; } }
		public int currentPoint { get { return _dto.current_point; } }

		/// <summary>
		/// True only when gainPoint is positive; a gain of 0 gives false whatever the other fields
		/// hold.
		/// </summary>
		public bool canOpenWindow { get { return gainPoint > 0; } }
	}
}
