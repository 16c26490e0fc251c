namespace Network
{
	/// <summary>
	/// A situation in which a voice plays.
	/// </summary>
	public class VoiceSituationInfo
	{
		public VoiceSituationInfo(Dalnomex.Api.VoiceSituationsResponseData dto)
		{
			situation = dto.situation;
		}

		public GameEnum.VoiceSituationType situation { get; private set; }
	}
}
