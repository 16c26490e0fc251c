/*
 * Sends a fixed list of card-grant debug requests one after another. When the inherited run flag
 * is set, Update copies the list and walks it with an enumerator. Before each inherited DoRequest
 * call it writes that gift's JSON body into _requestData, which RequestData hands to the base
 * class. The next request starts only from the previous request's callback, so the requests never
 * overlap.
 */
using TalsaRa;
using Loading;
using Dalnomex.Api;
using System.Collections.Generic;
using UnityEngine;

namespace DebugGift
{

    /// <summary>
    /// カード付与デバッグ
    /// </summary>
    public class CardGiftRequest : AbstDebugGiftRequest
    {
        /// <summary>
        /// Each constructor takes card id, quantity and level in that order, so every entry asks
        /// for one copy of a card at level 40.
        /// </summary>
        public List<GiftData> gifts = new List<GiftData>
        {
          
            new GiftData("air_04_white_007",1,40),
            new GiftData("koh_04_red_007",1,40),
            new GiftData("mat_04_white_007",1,40),
            new GiftData("miy_04_red_007",1,40),
            new GiftData("nao_04_green_007",1,40),
            new GiftData("non_04_blue_007",1,40),
            new GiftData("rei_04_blue_007",1,40),
            new GiftData("rih_04_blue_007",1,40),
            new GiftData("sak_04_red_007",1,40),
            new GiftData("sio_04_green_007",1,40),
            new GiftData("tum_04_green_007",1,40),
            new GiftData("yui_04_black_007",1,40),
        };

        public override string RequestData { get{ return _requestData; } }
        
        string _requestData;

        /// <summary>
        /// Giftリクエストデータ作成
        /// </summary>
        string _CreateGiftRequestData(string cardId, int quantity, int level)
        {
            // For example, ("air_04_white_007", 1, 40) gives
            // {"method":"cardCreate","data":{"card_id":"air_04_white_007","quantity":1,"level":40}}.
            return "{\"method\":\"cardCreate\",\"data\":{\"card_id\":\"" + cardId + "\",\"quantity\":" + quantity + ",\"level\":" + level + "}}";
        }

        protected override void Update()
        {
            if(run)
            {
                StopAllCoroutines();

	            // The flag is cleared at once, so setting run once starts exactly one pass over
	            // the list.
	            run = false;
	            requestStatus = "running...";
                // Walking a copy keeps the enumerator valid if gifts is edited mid-pass; a List
                // enumerator would otherwise throw on the next MoveNext.
                _DoMultiRequest(new List<GiftData>(gifts).GetEnumerator());
            }
        }

        void _DoMultiRequest(System.Collections.Generic.IEnumerator<GiftData> requestGifts)
        {
            // When the enumerator is exhausted the chain simply ends; requestStatus is not changed
            // here.
            if ( requestGifts.MoveNext() )
            {
                GiftData gift = requestGifts.Current;
                // Null entries are skipped by moving straight on to the next element.
                if(gift == null)
                {
                    _DoMultiRequest(requestGifts);
                    return;
                }

                // This must be set before DoRequest, because RequestData returns this field.
                _requestData = _CreateGiftRequestData(gift.cardId, gift.quantity, gift.level);
	            DoRequest(_=>
	            {
		            // The callback reuses the same enumerator, so the position carries over from
		            // one request to the next.
		            _DoMultiRequest(requestGifts);
	            });
            }
        }

        [System.Serializable]
        public class GiftData
        {
            public string cardId;
            public bool enable = true;
            public int quantity = 1;
            public int level = 1;

            public GiftData(string cardId, int quantity, int level)
            {
                this.cardId = cardId;
                this.quantity = quantity;
                this.level = level;
            }

            public GiftData(string cardId)
            {
                this.cardId = cardId;
            }

            public GiftData()
            {
            }
        }
    }
}
