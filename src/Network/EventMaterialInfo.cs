/*
 * Immutable pair of an exchange material ID and its stock, as gathered from an event's exchange
 * list.
 */
namespace Network
{
	public class EventMaterialInfo
	{
		public EventMaterialInfo(string id, int stock)
		{
			this.exchangeMaterialId = id;
			this.stock              = stock;
		}

		public string exchangeMaterialId { get; private set; }
		public int stock                 { get; private set; }
	}
}
