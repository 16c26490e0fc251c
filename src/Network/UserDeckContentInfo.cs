using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// One member of a deck: a main card and its sub cards.
	/// </summary>
	public class UserDeckContentInfo
	{
		public UserDeckContentInfo(UserCardInfo main, List<UserCardInfo> sub)
		{
			this.main = main;
			this.sub = sub;
		}

		public UserCardInfo main { get; private set; }
		public List<UserCardInfo> sub { get; private set; }

		/// <summary>
		/// The main card's own parameter (without abilities).
		/// </summary>
		public ParameterInfo MainCardParameter()
		{
			return main != null ? main.GetParameter(false) : new ParameterInfo();
		}

		/// <summary>
		/// The member's total parameter, as a deck member counts it.
		/// </summary>
		public ParameterInfo CalcTotalParameter()
		{
			return UserDeckHelper.CalcTotalParameter(main, sub, true);
		}
	}
}
