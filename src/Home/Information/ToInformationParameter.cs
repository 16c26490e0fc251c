/*
 * Display-change parameter holding a single showSupportPT flag, set once in the constructor.
 */
using TalsaRa;

namespace Home.Information
{
	public class ToInformationParameter : IDisplayChangeParameter
	{
		public bool showSupportPT { get; private set; }

		public ToInformationParameter(bool showSupportPT)
		{
			this.showSupportPT = showSupportPT;
		}
	}
}
