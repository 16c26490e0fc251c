/*
 * Turns either a gift-open response or a mission-reward response into one common shape: an error
 * code, a total, the opened gifts as GiftOpenedInfo entries, and the newly granted dress and
 * character ids. Both constructors fill every collection, using empty lists when the response
 * array is null, so callers can count and index without null checks. The opened list stays private
 * and is reached only through read-only views, a count, and index or range lookups.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Network
{
	public class GiftOpenListInfo
	{
		public GiftOpenListInfo(Dalnomex.Api.GiftOpenResponseDto dto)
		{
			this.errCode = dto.err_code;
			this.total = dto.total;

			// A null opened array gives an empty list rather than null, which keeps
			// GiftOpenListCount and the lookups working.
			if (dto.opened != null) {
				_giftOpenedInfoList = new List<GiftOpenedInfo> (dto.opened.Length);
				foreach (Dalnomex.Api.GiftOpenOpenedResponseData item in dto.opened) {
					_giftOpenedInfoList.Add (new GiftOpenedInfo (item));
				}
			} else {
				_giftOpenedInfoList = new List<GiftOpenedInfo> (0);
			}
            {
                var newDresses = new List<NewDressInfo>();
                if (dto.new_dresses != null)
                {
                    foreach (var item in dto.new_dresses)
                    {
                        newDresses.Add(new NewDressInfo(item.dress_id, item.card_story_id));
                    }
                }

                // Exposed as read-only wrappers over lists built here, so nothing outside can add
                // or remove entries.
                NewDresses = newDresses.AsReadOnly();
                var newCharcters = new List<string>();
                if (dto.new_characters != null)
                {
                    foreach (var item in dto.new_characters)
                    {
                        newCharcters.Add(item.character_id);
                    }
                }

                NewCharacters = newCharcters.AsReadOnly();
            }
		}
		public GiftOpenListInfo(Dalnomex.Api.MissionProvideRewardsResponseDto dto)
		{
			// This response carries no error code, so the upper-limit flag becomes the string
			// "is_upper_limit" when set and an empty string otherwise.
			errCode = dto.is_upper_limit ? "is_upper_limit" : string.Empty;
			total = dto.total;

			if (dto.opened != null)
			{
				_giftOpenedInfoList = new List<GiftOpenedInfo>(dto.opened.Length);
				foreach (Dalnomex.Api.MissionProvideRewardsOpenedResponseData item in dto.opened)
				{
					_giftOpenedInfoList.Add(new GiftOpenedInfo(item));
				}
			}
			else
			{
				_giftOpenedInfoList = new List<GiftOpenedInfo>(0);
			}

			{
				var newDresses = new List<NewDressInfo>();
				if (dto.new_dresses != null)
				{
					foreach (var item in dto.new_dresses)
					{
						newDresses.Add(new NewDressInfo(item.dress_id, item.card_story_id));
					}
				}

				NewDresses = newDresses.AsReadOnly();
				var newCharcters = new List<string>();
				if (dto.new_characters != null)
				{
					foreach (var item in dto.new_characters)
					{
						newCharcters.Add(item.character_id);
					}
				}

				NewCharacters = newCharcters.AsReadOnly();
			}
		}

		private List<GiftOpenedInfo> _giftOpenedInfoList;
		public ReadOnlyCollection<GiftOpenedInfo> GiftOpenedInfoList {
			get { 
				// Each read returns a new read-only view over the same list, not a copy of its
				// entries.
				return _giftOpenedInfoList.AsReadOnly();
			}
		}

		public ReadOnlyCollection<NewDressInfo> NewDresses { get; private set; }
		public ReadOnlyCollection<string> NewCharacters { get; private set; }

		public int GiftOpenListCount {
			get { return _giftOpenedInfoList.Count; }
		}

		public string errCode { get; private set; }
		public int total { get; private set; }

		/// <summary>
		/// プレゼント一覧のなかからindex番目のプレゼント情報を返します
		/// </summary>
		/// <returns>The gift opened info by index.</returns>
		public GiftOpenedInfo GetGiftOpenedInfoByIndex(int index)
		{
			// An empty list gives null for any index; otherwise an index outside 0 to Count-1
			// makes the list indexer throw ArgumentOutOfRangeException.
			if (GiftOpenListCount > 0) {
				return _giftOpenedInfoList[index];
			} else {
				return null;
			}
		}
		public ReadOnlyCollection<GiftOpenedInfo> GetGiftOpenedInfoByRange(int startIndex, int endIndex)
		{
			// Returns null when there are no entries at all; a negative start or a range past the
			// end makes GetRange throw.
			if (GiftOpenListCount > 0) {
				// GetRange takes a start and a count, so the count is endIndex - startIndex: the
				// entries from startIndex up to endIndex, not including it. For example, (2, 5)
				// returns entries 2, 3 and 4.
				return _giftOpenedInfoList.GetRange(startIndex, endIndex - startIndex).AsReadOnly ();
			} else {
				return null;
			}
		}

	}
	public class GiftOpenedInfo
	{
		/// <summary>
		/// All three constructors fill the same two values, either from one of the two response
		/// item types or directly from a type and quantity.
		/// </summary>
		public GiftOpenedInfo (Dalnomex.Api.GiftOpenOpenedResponseData dto)
		{
			this.type = dto.type;
			this.quantity = dto.quantity;
		}
        public GiftOpenedInfo(GameEnum.GiftOpenedType type, int quantity)
        {
            this.type = type;
            this.quantity = quantity;
        }
        public GiftOpenedInfo(Dalnomex.Api.MissionProvideRewardsOpenedResponseData dto)
		{
			this.type = dto.type;
			this.quantity = dto.quantity;
		}
        public GameEnum.GiftOpenedType type { get; private set; }
		public int quantity { get; private set; }
	}
}
