using UnityEngine;

namespace Network
{
	/// <summary>
	/// Key item master entry; all fields are copied once at construction and the response is not
	/// kept.
	/// </summary>
	public class KeyItemInfo
	{
        public KeyItemInfo(Dalnomex.Api.KeyItemMasterResponseData dto)
		{
            keyItemId = dto.key_item_id;
            name = dto.name;
            description = dto.description;
            rarity = dto.rarity;
            eventType = dto.event_type;
		}

        /// <summary>
        /// キーアイテム.
        /// </summary>
        /// <value>The key item identifier.</value>
        public string keyItemId {get; private set;}

        /// <summary>
        /// 名称.
        /// </summary>
        /// <value>The name.</value>
        public string name {get; private set;}

        /// <summary>
        /// 説明文.
        /// </summary>
        /// <value>The description.</value>
        public string description {get; private set;}

        /// <summary>
        /// レアリティ.
        /// </summary>
        /// <value>The rarity.</value>
        public int rarity {get; private set;}

        /// <summary>
        /// イベントタイプ.
        /// </summary>
        /// <value>The event type.</value>
        public GameEnum.KeyItemEventType eventType { get; private set; }
	}
}
