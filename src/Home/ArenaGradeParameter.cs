namespace Home
{
	using TalsaRa;

	/// <summary>
	/// アリーナ遷移時引数
	/// </summary>
	public class ArenaGradeParameter : IDisplayChangeParameter
	{
		#region public variables
		/// <summary>
		/// 現在のグレード情報
		/// </summary>
		public ArenaTopDisplay.GradeDetail CurrentGradeDetail { get; set;}
		#endregion
	}
}
