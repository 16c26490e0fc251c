/*
 * Holds a clear condition's description text and ID as settable properties.
 */
namespace Network
{
	public class ClearConditionInfo : IClearConditionInfo
	{
		public ClearConditionInfo()
		{
		}

		public string contents { get; set; }		// 説明文
		public string id { get; set; }				// ID
	}
}
