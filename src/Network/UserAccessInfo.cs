/*
 * Wraps a user access response. access falls back to 0 when the access object is absent and
 * otherwise converts its time through long, while the login counters are returned as stored.
 */
using System;

namespace Network {
	public class UserAccessInfo {

		public UserAccessInfo(Dalnomex.Api.UserAccessResponseDto dto) {
			this.dto = dto;
		}

		private Dalnomex.Api.UserAccessResponseDto dto { get; set; }

		public UInt64 access {
			get {
				return this.dto.access != null ? (UInt64)(long)this.dto.access.time : 0;
			}
		}

		public UInt64 login {
			get {
				return this.dto.login;
			}
		}

		public UInt64 loginContinuous {
			get {
				return this.dto.login_continuous;
			}
		}

		public UInt64 loginInterval {
			get {
				return this.dto.login_interval;
			}
		}
	}
}
