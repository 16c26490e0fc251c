/*
 * Turns a login-bonus check response into a list of per-type bonus entries, each with its rewards
 * and optional event display settings. Callers read the entries filtered by bonus type and, once a
 * type has been received, remove it with ReceivedLoginBonus. That removal changes the same list
 * that HasLoginbonus and GetLoginBonusInfo read, so later calls no longer see those types. Each
 * entry also derives from its day and next values whether more bonuses follow and whether its
 * round has ended.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
	public class LoginbonusInfo
	{
		private Dalnomex.Api.LoginbonusCheckResponseDto _dto;

		public LoginbonusInfo(Dalnomex.Api.LoginbonusCheckResponseDto dto)
		{
			_dto = dto;

			// A null response or an empty list gives an empty list, so HasLoginbonus reads false.
			if (_dto != null && _dto.list.Length > 0) {
				list = new List<LoginbonusTypeInfo> (_dto.list.Length);
				foreach (Dalnomex.Api.LoginbonusCheckListResponseData item in _dto.list) {
					list.Add (new LoginbonusTypeInfo (item));
				}
			} else {
				list = new List<LoginbonusTypeInfo> (0);
			}

        }

        public List<LoginbonusTypeInfo> list { get; private set; }

        public bool HasLoginbonus
        {
            get {
                return (list != null && list.Count > 0);
            }
        }

        /// <summary>
        /// エラーにならないためにリストを別の場所に参照をコピーするLoginBonusInfoの参照リストとは別に参照できる
        /// </summary>
        /// <returns>The login bonus info.</returns>
        public List<LoginbonusTypeInfo> GetLoginBonusInfo(params GameEnum.LoginBonusType[] args)
        {
            if (!HasLoginbonus)
            {
                return null;
            }
            // Returns null both when no bonus is held and when none matches the requested types,
            // so callers test for null rather than for an empty list. With two entries of
            // different types and args naming only the second type, the result holds just the
            // second entry.
            List<GameEnum.LoginBonusType> types = new List<GameEnum.LoginBonusType>(args);

            // The matching entries keep their original order, and the result holds the same entry
            // objects, not copies.
            List<LoginbonusTypeInfo> result = new List<LoginbonusTypeInfo>();
            foreach (LoginbonusTypeInfo data in list)
            {
                if (types.Contains(data.loginbonusType))
                {
                    result.Add(data);
                }
            }

            if (result.Count > 0)
            {
                return result;
            }

            return null;
        }
        /// <summary>
        /// ログインボーナスを受け取った後にログインボーナスリストから受け取り済みの種類を取り除く
        /// </summary>
        /// <param name="args">Arguments.</param>
        public void ReceivedLoginBonus(params GameEnum.LoginBonusType[] args)
        {

            List<GameEnum.LoginBonusType> ignoreTypes = new List<GameEnum.LoginBonusType> (args);

            if (list != null)
            {
                // RemoveAll drops every entry whose type is among args; when args is empty,
                // nothing is removed.
                list.RemoveAll(data => ignoreTypes.Contains(data.loginbonusType));
            }
        }
	}
	public class LoginbonusTypeInfo
	{
		private Dalnomex.Api.LoginbonusCheckListResponseData _dto;
		public LoginbonusTypeInfo(Dalnomex.Api.LoginbonusCheckListResponseData dto)
		{
			_dto = dto;
			// Each bonus record is wrapped in order, and the bonuses array must not be null,
			// because Array.ConvertAll throws ArgumentNullException for a null array.
			var loginbonuses = Array.ConvertAll (dto.bonuses,bonus=>new LoginbonusRewardInfo(bonus));
			rewards = new List<LoginbonusRewardInfo> (loginbonuses);
			// eventOption stays null unless the option record has at least one non-empty title,
			// background or character resource id; card ids and messages alone do not create it.
			if (HasEventOptionValue (dto.event_option)) {
				eventOption = new LoginbonusOptionInfo (dto.event_option);
			}
		}

		/// <Summary>
		/// 報酬の情報リスト
		/// </Summary>
		public List<LoginbonusRewardInfo> rewards {
			get; private set;
		}
		/// <summary>
		/// option情報が必要かどうか
		/// </summary>
		/// <returns><c>true</c>, if event option value was hased, <c>false</c> otherwise.</returns>
		/// <param name="data">Data.</param>
		private bool HasEventOptionValue(Dalnomex.Api.LoginbonusCheckListEventOptionResponseData data)
		{
			return data !=null && ((!string.IsNullOrEmpty (data.title_resource_id))
			                       	|| (!string.IsNullOrEmpty (data.background_resource_id))
			                       	|| (!string.IsNullOrEmpty (data.character_resource_id)));
		}

		public GameEnum.LoginBonusType loginbonusType
		{
			get { return _dto.type; }
		}
		public string loginBonusId
		{
			get { return _dto.login_bonus_id; }
		}
		public int day{
			get{ return _dto.day;}
		}
		public int next
		{
			get{ return _dto.next; }
		}
		public int round
		{
			get{ return _dto.round; }
		}
		/// <summary>
		/// 現在のログインボーナスが終わったか
		/// </summary>
		/// <value><c>true</c> if this instance has next bonus; otherwise, <c>false</c>.</value>
		public bool hasNextBonus
		{
			get{ return next > 0; }	
		}
		/// <summary>
		/// ラウンド終了かどうか
		/// </summary>
		/// <value><c>true</c> if this instance is round end; otherwise, <c>false</c>.</value>
		public bool isRoundEnd
		{
			// True only when next is 1 and day is above it: day 7 with next 1 gives true, day 1
			// with next 1 gives false, and day 7 with next 3 gives false.
			get{return next==1 && day > next; }	
		}
		public LoginbonusOptionInfo eventOption
		{
			get ;private set;
		}
	}

	public class LoginbonusRewardInfo
	{
		public LoginbonusRewardInfo (Dalnomex.Api.LoginbonusCheckListBonusesResponseData dto)
		{
			reward = dto.reward;
			resource_id = dto.resource_id;
		}
		/// <summary>
		/// 報酬情報
		/// </summary>
		/// <value>The reward.</value>
		public Dalnomex.Api.RewardDto reward { get; private set; }
		/// <summary>
		/// 報酬のリソースID
		/// </summary>
		/// <value>The resource identifier.</value>
		public string resource_id { get; private set; }
	}

	public class LoginbonusOptionInfo
	{
		private Dalnomex.Api.LoginbonusCheckListEventOptionResponseData _dto;

		public LoginbonusOptionInfo(Dalnomex.Api.LoginbonusCheckListEventOptionResponseData dto)
		{
			_dto = dto;
			cardIds = new List<string> ();
			// A null card_ids array leaves cardIds empty; otherwise the card id of each entry is
			// copied in order.
			if(_dto.card_ids!=null){
				foreach (Dalnomex.Api.LoginbonusCheckListEventOptionCardIdsResponseData item in _dto.card_ids) {
					cardIds.Add (item.card_id);
				}
			}
		}

        /// <summary>
        /// 背景リソースID.
        /// </summary>
        /// <value>The background resource identifier.</value>
        public string backgroundResourceId { get { return _dto.background_resource_id; } }

        /// <summary>
        /// タイトルリソースID.
        /// </summary>
        /// <value>The title resource identifier.</value>
        public string titleResourceId { get { return _dto.title_resource_id; } }

        /// <summary>
        /// キャラクターリソースID.
        /// </summary>
        /// <value>The character resource identifier.</value>
        public string characterResourceId { get { return _dto.character_resource_id; } }

        /// <summary>
        /// カードIDリスト.
        /// </summary>
        /// <value>The card identifier list.</value>
        public List<string> cardIds { get; private set; }

        /// <summary>
        /// ラウンド終了メッセージ.
        /// </summary>
        /// <value>The last reward message.</value>
        public string lastRewardMessage { get { return _dto.last_reward_message; } }

        /// <summary>
        /// 初期メッセージ.
        /// </summary>
        /// <value>The attention message.</value>
        public string attentionMessage { get { return _dto.attention_message; } }
    }
}
