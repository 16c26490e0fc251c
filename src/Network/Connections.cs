/*
 * Defines one connection class per server API call. Most classes register one or more request
 * methods in their constructor, whose callbacks store the response DTOs in fields. Many also mark
 * cached data groups with SetUpdateableApi. Most constructors end by calling Execute, so the
 * request starts as soon as the object is built, and any field that a request builder, interceptor
 * or error handler reads has to be assigned before that call. Several classes override
 * OnConnectionSuccess or Connection to copy the stored DTOs into DalnomexDataManager after the
 * base reports success. A few override OnDalnomexError to give specific server error codes their
 * own window and pass every other code to the base handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using TalsaRa;
using Dalnomex;
using Dalnomex.Api;

//-------------- Connections/Api/ChargeCheckConnection
namespace Network
{
	/// <summary>
	/// Asks the server whether a purchase of the given price may go through. A response that
	/// arrives with success false is reported as an error and answered with a purchase-limit popup
	/// instead of reaching the success callback.
	/// </summary>
	public class ChargeCheckConnection : AbstractDalnomexApiConnection<Dalnomex.Api.ChargeCheckResponseDto>
	{
		/// <summary>
		/// Error code used only inside this class to link _GetDalnomexConnectionError with
		/// OnDalnomexError. Both sides compare against this same string.
		/// </summary>
		private string OverLimitError = "charge_over_limit";

		public ChargeCheckConnection(int price, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			// The callback keeps the DTO so _GetDalnomexConnectionError can read its success flag.
			// If no response arrived, _ResponseDto stays null and the base class decides the
			// error.
			this.AddApiMethod(Dalnomex.Api.ChargeCheckRequest.CreateAPI(price, delegate(Dalnomex.Api.ChargeCheckResponseDto dto)
			{
				this._ResponseDto = dto;
			}, 0));
			// The request starts from the constructor, so callers only need to create the object.
			this.Execute(false, false);
		}

		protected override DalnomexConnectionError _GetDalnomexConnectionError()
		{
			// A response that arrived but has success false is turned into the over-limit error
			// code, so the popup path in OnDalnomexError handles it instead of the success callback.
			if (this._ResponseDto != null && !this._ResponseDto.success)
			{
				return new DalnomexConnectionError(this.OverLimitError);
			}
			return base._GetDalnomexConnectionError();
		}

		protected override System.Collections.IEnumerator OnDalnomexError(DalnomexConnectionError error)
		{
			// Only the code produced by _GetDalnomexConnectionError gets the purchase-limit popup;
			// every other error goes to the shared handling in the base class.
			if (!string.IsNullOrEmpty(error.Code) && error.Code == this.OverLimitError)
			{
				yield return this.OpenOverLimitError();
			}
			else
			{
				yield return base.OnDalnomexError(error);
			}
			yield break;
		}

		/// <summary>
		/// Builds and opens the purchase-limit popup: it instantiates the content prefab, places it
		/// inside a common window under the UI root, and adds one gray close button. The coroutine
		/// ends as soon as the window is opened and does not wait for the button to be pressed.
		/// </summary>
		private System.Collections.IEnumerator OpenOverLimitError()
		{
			var content = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("Prefabs/Window/BuyQuartz/PurchaseOverLimitContent")).AddComponent<TalsaRa.MonoBehaviourExtend>();
			var popup = DalnomexCommonWindowBase.CreateCommonWindow(TalsaRa.ScreenManager.GetUIRootObject());
			content.MoveParentWithLocalTransform(popup.gameObject);
			// The content takes the popup's layer after reparenting, so cameras that render the
			// window also render its content.
			content.SetLayer(popup.gameObject.layer);
			var button = DalnomexWindowButton.CreateWindowButton(popup.gameObject);
			button.SetButtonColor(DalnomexWindowButton.ButtonColor.GRAY);
			button.Setup(popup.baseSprite.cachedTransform, DalnomexWindowButton.ButtonSide.SINGLE_BOTTOM, Localize.Get("ui.popup.close"), delegate
			{
				// Pressing close sets the connection state to CANCEL before closing, so code that
				// checks the state after the connection sees it as cancelled rather than
				// completed.
				state = AbstractDalnomexNetworkConnectionBase.State.CANCEL;
				popup.Close();
			});

			// The window's own close button is hidden, which leaves the gray button as the visible
			// way to dismiss the popup and set CANCEL.
			popup.isShowCloseButton = false;
			// Fixed size of 398 by 348. Each setter returns the window, which lets the calls
			// chain.
			popup
				.SetWindowSize<DalnomexCommonWindowBase>(398, 348)
				.SetTitle<DalnomexCommonWindowBase>(Localize.Get("shop.over_limit.title"))
				.SetContentsAnchor<DalnomexCommonWindowBase>(content.gameObject)
				.AddButton<DalnomexCommonWindowBase>(button);
			popup.Open();
			yield break;
		}
	}
}

//-------------- Connections/Api/ChargePurchaseConnection
namespace Network
{
	/// <summary>
	/// Sends a store purchase receipt to the server. It can optionally mark quartz and charge bonus
	/// data for update, and it can turn one specific server error into an ignore error through an
	/// interceptor.
	/// </summary>
	public class ChargePurchaseConnection : AbstractDalnomexApiConnection<ChargePurchaseResponseDto>
	{
		/// <summary>
		/// Coroutine delegate type that receives a callback taking a bool.
		/// </summary>
		public delegate System.Collections.IEnumerator FinishTransactionOnErrorHandler(System.Action<bool> Onfinished);

		/// <summary>
		/// Copied from the constructor argument and read by the interceptor closure each time it
		/// runs.
		/// </summary>
		private bool _ignoreError;

		public ChargePurchaseConnection(string productId, string receiptData, string tid, string purchaseData, string signature, string transactionToken, bool enableSelect, AbstractDalnomexApiConnection<Dalnomex.Api.ChargePurchaseResponseDto>.ConnectionSuccess OnSuccess, bool ignoreError, bool interrupt = false) : base(OnSuccess)
		{
			// purchaseData is not sent as given: GetPurchaseData reduces it to the inner
			// mOriginalJson string, or to an empty string.
			AddApiMethod(ChargePurchaseRequest.CreateAPI(productId, receiptData, tid, GetPurchaseData(purchaseData), signature, transactionToken, delegate (Dalnomex.Api.ChargePurchaseResponseDto dto)
			{
				_ResponseDto = dto;
			}, 0));
			// UserQuartz and UserChargeBonus are added to the update set only when enableSelect is
			// true.
			if (enableSelect)
			{
				SetUpdateableApi(UpdateableApi.UserQuartz | UpdateableApi.UserChargeBonus, 0);
			}
			// _ignoreError and the interceptor must both be in place before Execute, because the
			// interceptor reads the field whenever it is invoked.
			_ignoreError = ignoreError;
			// += appends this interceptor to the delegate chain instead of replacing any
			// interceptor already attached.
			DalnomexIntercepter += GetPurchaseConnectionIntercepter();
			// Unlike the other connections here, the second Execute argument comes from the
			// caller's interrupt flag.
			Execute(true, interrupt);
		}

		/// <summary>
		/// Pulls the mOriginalJson string out of a JSON object. Example: an input whose
		/// mOriginalJson key holds the string {"a":1} returns {"a":1}. It returns string.Empty for
		/// null or empty input, a null parse result, a missing key, a non-string value (the as cast
		/// yields null), or an empty value.
		/// </summary>
		protected string GetPurchaseData(string originalPurchaseData)
		{
			if (string.IsNullOrEmpty(originalPurchaseData))
			{
				return string.Empty;
			}
			Dictionary<string, object> dictionary = JsonReader.Deserialize<Dictionary<string, object>>(originalPurchaseData);
			if (dictionary == null)
			{
				return string.Empty;
			}
			if (!dictionary.ContainsKey("mOriginalJson"))
			{
				return string.Empty;
			}
			string text = dictionary["mOriginalJson"] as string;
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}
			return text;
		}

		/// <summary>
		/// Returns a closure over this instance. It yields null when there is no connection, no
		/// error, or any code other than parrot.four_hundred_series. For that code it yields
		/// CreateIgnoreError(true), but only while _ignoreError is true.
		/// </summary>
		protected AbstractDalnomexConnection<TalsaRa.Proteus.RequestAPI<DalnomexResponseDto>, TalsaRa.Proteus.ResponseAPI<DalnomexResponseDto>, DalnomexResponseDto>.DalnomexConnectionIntercepter GetPurchaseConnectionIntercepter()
		{
			return delegate (INetworkConnection connection)
			{
				if (connection == null)
				{
					return null;
				}
				if (connection.error == null)
				{
					return null;
				}
				DalnomexConnectionError result = null;
				if (connection.error.code == "parrot.four_hundred_series")
				{
					if (_ignoreError)
					{
						result = CreateIgnoreError(true);
					}
				}
				return result;
			};
		}
	}
}


//-------------- Connections/Api/ChargeRegisterBonusConnection
namespace Network
{
	/// <summary>
	/// Registers a charge bonus id for a product id with one request method and runs it with
	/// Execute(true, false). It marks no cache groups.
	/// </summary>
	public class ChargeRegisterBonusConnection : AbstractDalnomexApiConnection<Dalnomex.Api.ChargeRegisterBonusResponseDto>
	{
		public ChargeRegisterBonusConnection(string productId, string chargeBonusId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			this.AddApiMethod(Dalnomex.Api.ChargeRegisterBonusRequest.CreateAPI(productId, chargeBonusId, delegate(Dalnomex.Api.ChargeRegisterBonusResponseDto dto)
			{
				this._ResponseDto = dto;
			}, 0));
			this.Execute(true, false);
		}
	}
}

//-------------- Connections/Api/CheckLoginConnection
namespace Network
{
	/// <summary>
	/// Builds its request itself in CreateRequest instead of through AddApiMethod, sending the
	/// stored token. The result lands in the public response field.
	/// </summary>
	public class CheckLoginConnection : AbstractDalnomexConnection<CheckLoginRequestAPI<CheckLoginResponseDto>, CheckLoginResponseAPI<CheckLoginResponseDto>, CheckLoginResponseDto>
	{
		/// <summary>
		/// Null until the response callback runs.
		/// </summary>
		public CheckLoginResponseDto response;

		private string _token;

		public CheckLoginConnection(string token)
		{
			// CreateRequest reads _token, so it is assigned before Execute is called.
			_token = token;
			Execute(false, false);
		}

		protected override CheckLoginRequestAPI<CheckLoginResponseDto> CreateRequest(bool enableCache)
		{
			CheckLoginRequest req = new CheckLoginRequest();
			CheckLoginResponse apiResponse = new CheckLoginResponse(delegate (CheckLoginResponseDto dto)
			{
				response = dto;
			});
			// The token travels alongside a single ApiMethod that pairs the request with its
			// response handler. The trailing false is passed to the request as a constant,
			// regardless of enableCache.
			return new CheckLoginRequestAPI<CheckLoginResponseDto>(_token, new TalsaRa.Proteus.ApiMethod<CheckLoginResponseDto>(req, apiResponse), false);
		}

		/// <summary>
		/// Connection parameters are built from the network manager singleton's default serializer.
		/// </summary>
		protected override ProteusConnectionParams GetConnectionParams()
		{
			return DalnomexNetworkManager.GetConnectionParams(MonoBehaviourExtendSingleton<DalnomexNetworkManager>.Instance.DefaultSerializer);
		}
	}
}

//-------------- Connections/Api/CheckMigrationConnection
namespace Network
{
	/// <summary>
	/// Checks a migration using a token, id and password, built in CreateRequest. Several error
	/// codes are answered with an invalid-input window.
	/// </summary>
	public class CheckMigrationConnection : AbstractDalnomexConnection<CheckMigrationRequestAPI<CheckMigrationResponseDto>, CheckMigrationResponseAPI<CheckMigrationResponseDto>, CheckMigrationResponseDto>
	{
		/// <summary>
		/// Server error codes that OnDalnomexError recognises through its lookup table.
		/// </summary>
		private const string ANDAPP_PARAMETER_INVALID = "andapp.parameter.invalid";
		private const string ANDAPP_TOKEN_INVALID = "andapp.token.invalid";
		private const string ANDAPP_USER_NOT_FOUND = "andapp.user.not_found";
		private const string MIGRATION_NOT_FOUND = "migration.notFound";

		public CheckMigrationResponseDto response;
		protected string token;
		protected string id;
		protected string password;

		public CheckMigrationConnection(string token, string id, string password)
		{
			this.token = token;
			this.id = id;
			// All three credentials are stored before Execute, so CreateRequest has them
			// available.
			this.password = password;
			Execute(false, false);
		}

		protected override CheckMigrationRequestAPI<CheckMigrationResponseDto> CreateRequest(bool enableCache)
		{
			CheckMigrationRequest req = new CheckMigrationRequest();
			CheckMigrationResponse apiResponse = new CheckMigrationResponse(delegate (CheckMigrationResponseDto dto)
			{
				response = dto;
			});
			return new CheckMigrationRequestAPI<CheckMigrationResponseDto>(token, id, password, new TalsaRa.Proteus.ApiMethod<CheckMigrationResponseDto>(req, apiResponse), false);
		}

		protected override ProteusConnectionParams GetConnectionParams()
		{
			return DalnomexNetworkManager.GetConnectionParams(MonoBehaviourExtendSingleton<DalnomexNetworkManager>.Instance.DefaultSerializer);
		}

		/// <summary>
		/// Maps the error code through a lookup table. Parameter invalid, token invalid and
		/// migration not found map to 0: they show a closable error window and stop without the
		/// base handler. User not found maps to 1 and falls through to base.OnDalnomexError, as do
		/// unknown codes, null codes, a null error and non-errors. Example: andapp.token.invalid
		/// gives 0, so only the window is shown.
		/// </summary>
		protected override System.Collections.IEnumerator OnDalnomexError(DalnomexConnectionError error)
		{
			if (error != null && error.IsError)
			{
				string code = error.Code;
				if (code != null)
				{
					// The table is rebuilt on every call. The stored value selects the branch in
					// the switch below.
					Dictionary<string, int> dictionary = new Dictionary<string, int>(4);
					dictionary.Add(ANDAPP_PARAMETER_INVALID, 0);
					dictionary.Add(ANDAPP_TOKEN_INVALID, 0);
					dictionary.Add(MIGRATION_NOT_FOUND, 0);
					dictionary.Add(ANDAPP_USER_NOT_FOUND, 1);
					Dictionary<string, int> dictionary2 = dictionary;
					int num;
					if (dictionary2.TryGetValue(code, out num))
					{
						switch (num)
						{
							// Case 1 only leaves the switch, so execution reaches the base handler
							// after the if blocks.
							case 1:
								break;
							case 0:
								CreateCloseWindow(Localize.Get("migration.device_link_check_migration.error_window.title"), Localize.Get("migration.device_link_check_migration.error_window.invalid.message"));
								yield break;
						}
					}
				}
			}
			yield return base.OnDalnomexError(error);
		}
	}
}


//-------------- Connections/Api/CommonSettingsConnection
namespace Network
{
	/// <summary>
	/// Requests the common settings through the non-login base using CommonSettingsAPI. The
	/// constructor only passes true to the base.
	/// </summary>
	public class CommonSettingsConnection : NonLoginConnectionBase<CommonSettingsAPI, CommonSettingsResponseDto>
	{
		public CommonSettingsConnection() : base(true)
		{
		}
	}
}

//-------------- Connections/Api/CommonSettingsAPI
namespace Network
{
	/// <summary>
	/// Request definition for the settings endpoint; only the path is overridden.
	/// </summary>
	public class CommonSettingsAPI : AbstNonLoginApi<CommonSettingsResponseDto>
	{
		public CommonSettingsAPI()
		{
		}
		public override string path {
			get
			{ return "/setting";
			}
		}
	}
}

//-------------- Connections/Api/CommonSettingsResponseDto
namespace Network
{
	/// <summary>
	/// Settings response. review starts as false and stays so unless the deserializer sets it.
	/// </summary>
	[System.Serializable]
	public class CommonSettingsResponseDto : ProteusAPIDto
	{
		public bool review = false;
	}
}

//-------------- Connections/Api/DeckSelectConnection
namespace Network
{
	/// <summary>
	/// Selects a deck by name with a single request method.
	/// </summary>
	public class DeckSelectConnection : AbstractDalnomexApiConnection<Dalnomex.Api.DeckSelectResponseDto>
	{
		public DeckSelectConnection(string name, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			this.AddApiMethod(Dalnomex.Api.DeckSelectRequest.CreateAPI(name, delegate(Dalnomex.Api.DeckSelectResponseDto dto)
			{
				this._ResponseDto = dto;
			}, 1));
			this.Execute(true, false);
		}

		/// <summary>
		/// Runs the base connection as a nested coroutine on executer, so a caller yielding on this
		/// waits for the whole request. No extra work follows in either the cancelled or the other
		/// states.
		/// </summary>
		public override IEnumerator Connection(MonoBehaviour executer)
		{
			yield return executer.StartCoroutine(base.Connection(executer));
			if (base.state == AbstractDalnomexNetworkConnectionBase.State.CANCEL)
			{
				yield break;
			}
			yield break;
		}
	}
}

//-------------- Connections/Api/DeckSetConnection
namespace Network
{
	/// <summary>
	/// Saves a deck's name and card list and runs a mission check in the same connection, exposing
	/// that check's result through missionCheck. UserDeck and FavoriteList are marked for update.
	/// </summary>
	public class DeckSetConnection : AbstractDalnomexApiConnection<DeckSetResponseDto>
	{
		/// <summary>
		/// Set by the mission check callback; stays null if that response never arrived.
		/// </summary>
		public MissionCheckResponseDto missionCheck { get; private set; }

		public DeckSetConnection(string name, List<DeckSetCardsDto> cards, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			this.AddApiMethod(Dalnomex.Api.DeckSetRequest.CreateAPI(name, cards, delegate(Dalnomex.Api.DeckSetResponseDto dto)
			{
				this._ResponseDto = dto;
			}, 1));
			this.AddApiMethod(Dalnomex.Api.MissionCheckRequest.CreateAPI(delegate(Dalnomex.Api.MissionCheckResponseDto dto)
			{
				this.missionCheck = dto;
			}, 2));
			base.SetUpdateableApi(UpdateableApi.UserDeck | UpdateableApi.FavoriteList, 0);
			this.Execute(true, false);
		}

		/// <summary>
		/// The base coroutine runs to its end on executer before this coroutine finishes.
		/// </summary>
		public override IEnumerator Connection(MonoBehaviour executer)
		{
			yield return executer.StartCoroutine(base.Connection(executer));
			if (base.state == AbstractDalnomexNetworkConnectionBase.State.CANCEL)
			{
				yield break;
			}
			yield break;
		}
	}
}

//-------------- Connections/Api/DressMarkConnection
namespace Network
{
	/// <summary>
	/// Sends one request for a character id and marks UserCharacters for update.
	/// </summary>
	public class DressMarkConnection : AbstractDalnomexApiConnection<Dalnomex.Api.DressMarkResponseDto>
	{
		public DressMarkConnection(string characterId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			this.AddApiMethod(Dalnomex.Api.DressMarkRequest.CreateAPI(characterId, delegate(Dalnomex.Api.DressMarkResponseDto dto)
			{
				this._ResponseDto = dto;
			}, 1));
			base.SetUpdateableApi(UpdateableApi.UserCharacters, 0);
			this.Execute(true, false);
		}
	}
}

//-------------- Connections/Api/EndContentEvolutionConnection
namespace Network
{
	/// <summary>
	/// Runs the evolution request and refetches end content top and progress in the same
	/// connection. On success it copies both into DalnomexDataManager.
	/// </summary>
	public class EndContentEvolutionConnection : AbstractDalnomexApiConnection<Dalnomex.Api.EcEvolutionResponseDto>
	{
		/// <summary>
		///  エンドコンテンツ覚醒
		/// </summary>
		/// <param name="baseId">基底ID</param>
		/// <param name="ecMissionId">実行対象ミッションID</param>
		/// <param name="OnSuccess">通信が成功した時のコールバック</param>
		public EndContentEvolutionConnection(string baseId, string ecMissionId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			// エンドコンテンツ覚醒API追加
			this.AddApiMethod(EcEvolutionRequest.CreateAPI(baseId, ecMissionId, delegate (EcEvolutionResponseDto dto)
			{
				this._ResponseDto = dto;
			}, 0));
			// エンドコンテンツTOP情報API追加
			this.AddApiMethod(EcTopRequest.CreateAPI(delegate (EcTopResponseDto dto)
			{
				this._ecTop = dto;
			}, 1));
			// エンドコンテンツ進捗状態取得API追加
			this.AddApiMethod(EcProgressRequest.CreateAPI(null, delegate (EcProgressResponseDto dto)
			{
				this._ecProgress = dto;
			}, 1));
			// APIキャッシュ更新設定
			base.SetUpdateableApi(UpdateableApi.UserDress | UpdateableApi.UserCards | UpdateableApi.UserDeck | UpdateableApi.ItemList | UpdateableApi.UserAlbum, 0);
			this.Execute(true, false);
		}

		/// <summary>
		///  通信成功時のレスポンス処理
		/// </summary>
		/// <param name="executer"></param>
		/// <returns></returns>
		protected override bool OnConnectionSuccess(MonoBehaviour executer)
		{
			// When the base reports failure, neither stored DTO is pushed, so DalnomexDataManager
			// keeps its previous end content data.
			if (!base.OnConnectionSuccess(executer))
			{
				return false;
			}
			// エンドコンテンツ情報更新
			DalnomexDataManager.Instance.UpdateEndContentTop(_ecTop);
			DalnomexDataManager.Instance.UpdateEndContentProgress(_ecProgress);
			return true;
		}

		/// <summary>
		///  取得情報格納用
		/// </summary>
		private EcTopResponseDto _ecTop;
		/// <summary>
		/// Left null if its response never arrived. It is still passed as-is to
		/// UpdateEndContentProgress when the base reports success.
		/// </summary>
		private EcProgressResponseDto _ecProgress;
	}
}

//-------------- Connections/Api/EndContentLimitBreakConnection
namespace Network
{
	/// <summary>
	/// Same shape as EndContentEvolutionConnection, plus a fourth request, a mission check. The
	/// mission check DTO is kept in the second response slot of the two-type base.
	/// </summary>
	public class EndContentLimitBreakConnection : AbstractDalnomexApiConnection<EcLimitbreakResponseDto, MissionCheckResponseDto>
	{
		/// <summary>
		///  エンドコンテンツ限界突破
		/// </summary>
		/// <param name="baseId">基底ID</param>
		/// <param name="ecMissionId">実行対象ミッションID</param>
		/// <param name="OnSuccess">通信が成功した時のコールバック</param>
		public EndContentLimitBreakConnection(string baseId, string ecMissionId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			// エンドコンテンツ限界突破API追加
			this.AddApiMethod(EcLimitbreakRequest.CreateAPI(baseId, ecMissionId, delegate (EcLimitbreakResponseDto dto)
			{
				this._ResponseDto = dto;
			}, 0));
			// エンドコンテンツTOP情報API追加
			this.AddApiMethod(EcTopRequest.CreateAPI(delegate (EcTopResponseDto dto)
			{
				this._ecTop = dto;
			}, 1));
			// エンドコンテンツ進捗状態取得API追加
			this.AddApiMethod(EcProgressRequest.CreateAPI(null, delegate (EcProgressResponseDto dto)
			{
				this._ecProgress = dto;
			}, 1));
			// ミッションチェックAPI追加
			this.AddApiMethod(Dalnomex.Api.MissionCheckRequest.CreateAPI(delegate (Dalnomex.Api.MissionCheckResponseDto dto)
			{
				// The mission check result fills _ResponseDto2 and is not pushed to
				// DalnomexDataManager in this class.
				this._ResponseDto2 = dto;
			}, 1));
			// APIキャッシュ更新設定
			base.SetUpdateableApi(UpdateableApi.UserCards | UpdateableApi.UserDeck | UpdateableApi.ItemList, 0);
			this.Execute(true, false);
		}

		/// <summary>
		///  通信成功時のレスポンス処理
		/// </summary>
		/// <param name="executer"></param>
		/// <returns></returns>
		protected override bool OnConnectionSuccess(MonoBehaviour executer)
		{
			// Only top and progress are pushed. The limit break and mission check DTOs stay in the
			// base response slots.
			if (!base.OnConnectionSuccess(executer))
			{
				return false;
			}
			// エンドコンテンツ情報更新
			DalnomexDataManager.Instance.UpdateEndContentTop(_ecTop);
			DalnomexDataManager.Instance.UpdateEndContentProgress(_ecProgress);
			return true;
		}

		/// <summary>
		///  取得情報格納用
		/// </summary>
		private EcTopResponseDto _ecTop;
		private EcProgressResponseDto _ecProgress;
	}
}

//-------------- Connections/Api/EndContentMissionClearConnection
namespace Network
{
	/// <summary>
	/// Clears an end content mission and refetches only the progress, so unlike the other end
	/// content connections it updates no top data. UserBase, UserQuartz and ItemList are marked for
	/// update.
	/// </summary>
	public class EndContentMissionClearConnection : AbstractDalnomexApiConnection<EcMissionClearResponseDto>
	{
		/// <summary>
		///  エンドコンテンツミッション完了開放
		/// </summary>
		/// <param name="ecMissionId">ミッションID</param>
		/// <param name="OnSuccess">通信が成功した時のコールバック</param>
		public EndContentMissionClearConnection(string ecMissionId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			// エンドコンテンツミッション完了開放API追加
			this.AddApiMethod(EcMissionClearRequest.CreateAPI(ecMissionId, delegate (EcMissionClearResponseDto dto)
			{
				this._ResponseDto = dto;
			}, 0));
			// エンドコンテンツ進捗状態取得API追加
			this.AddApiMethod(EcProgressRequest.CreateAPI(null, delegate (EcProgressResponseDto dto)
			{
				this._ecProgress = dto;
			}, 1));
			// APIキャッシュ更新設定
			this.SetUpdateableApi(UpdateableApi.UserBase | UpdateableApi.UserQuartz | UpdateableApi.ItemList, 0);
			this.Execute(true, false);
		}

		/// <summary>
		///  通信成功時のレスポンス処理
		/// </summary>
		/// <param name="executer"></param>
		/// <returns></returns>
		protected override bool OnConnectionSuccess(MonoBehaviour executer)
		{
			if (!base.OnConnectionSuccess(executer))
			{
				return false;
			}
			// 進捗状態情報更新
			DalnomexDataManager.Instance.UpdateEndContentProgress(_ecProgress);
			return true;
		}

		/// <summary>
		///  取得情報格納用
		/// </summary>
		private EcProgressResponseDto _ecProgress;
	}
}

//-------------- Connections/Api/EndContentProgressConnection
namespace Network
{
	/// <summary>
	/// Fetches end content top and progress directly into the two base response slots and copies
	/// them into DalnomexDataManager on success. It marks no cache groups.
	/// </summary>
	public class EndContentProgressConnection : AbstractDalnomexApiConnection<EcTopResponseDto, EcProgressResponseDto>
	{
		/// <summary>
		///  エンドコンテンツ進捗状態取得
		/// </summary>
		/// <param name="OnSuccess">通信が成功した時のコールバック</param>
		public EndContentProgressConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			// エンドコンテンツTOP情報API追加
			this.AddApiMethod(EcTopRequest.CreateAPI(delegate (EcTopResponseDto dto)
			{
				this._ResponseDto = dto;
			}, 0));
			// エンドコンテンツ進捗状態取得API追加
			this.AddApiMethod(EcProgressRequest.CreateAPI(null, delegate (EcProgressResponseDto dto)
			{
				this._ResponseDto2 = dto;
			}, 0));
			this.Execute(true, false);
		}

		/// <summary>
		///  通信成功時のレスポンス処理
		/// </summary>
		/// <param name="executer"></param>
		/// <returns></returns>
		protected override bool OnConnectionSuccess(MonoBehaviour executer)
		{
			if (!base.OnConnectionSuccess(executer))
			{
				return false;
			}
			// エンドコンテンツ情報更新
			DalnomexDataManager.Instance.UpdateEndContentTop(_ResponseDto);
			// The base response slots are pushed directly, since this class has no separate top or
			// progress fields.
			DalnomexDataManager.Instance.UpdateEndContentProgress(_ResponseDto2);
			return true;
		}
	}
}

//-------------- Connections/Api/EndContentStoryConnection
namespace Network
{
	/// <summary>
	/// Fetches the end content story list together with top and progress, and reports loading state
	/// while the connection runs.
	/// </summary>
	public class EndContentStoryConnection : AbstractDalnomexApiConnection<StoryEcStoriesResponseDto>
	{
		/// <summary>
		///  ロード中ならTrue
		/// </summary>
		public bool isLoading { get; private set; }

		public EndContentStoryConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			this.AddApiMethod(Dalnomex.Api.StoryEcStoriesRequest.CreateAPI(delegate(StoryEcStoriesResponseDto dto)
			{
				this._ResponseDto = dto;
			}, 0));
			// エンドコンテンツTOP情報API追加
			this.AddApiMethod(Dalnomex.Api.EcTopRequest.CreateAPI(delegate (EcTopResponseDto dto)
			{
				this._ecTop = dto;
			}, 0));
			// エンドコンテンツ進捗状態取得API追加
			this.AddApiMethod(Dalnomex.Api.EcProgressRequest.CreateAPI(null, delegate (EcProgressResponseDto dto)
			{
				this._ecProgress = dto;
			}, 0));
			this.Execute(true, false);
		}

		/// <summary>
		/// Updates DalnomexDataManager here rather than in OnConnectionSuccess. After the base
		/// coroutine ends, top and progress are pushed only when the state is NONE; CANCEL or any
		/// other state leaves the data untouched.
		/// </summary>
		public override IEnumerator Connection(MonoBehaviour executer)
		{
			// isLoading brackets the base coroutine, so it is true only while that coroutine runs.
			// It is cleared before the state checks.
			this.isLoading = true;
			yield return executer.StartCoroutine(base.Connection(executer));
			this.isLoading = false;
			if (base.state == AbstractDalnomexNetworkConnectionBase.State.CANCEL)
			{
				yield break;
			}
			if (base.state == AbstractDalnomexNetworkConnectionBase.State.NONE)
			{
				// エンドコンテンツ情報更新
				DalnomexDataManager.Instance.UpdateEndContentTop(_ecTop);
				DalnomexDataManager.Instance.UpdateEndContentProgress(_ecProgress);
				yield break;
			}
		}

		private EcTopResponseDto _ecTop;
		private EcProgressResponseDto _ecProgress;
	}
}

//-------------- Connections/Api/EndContentTopConnection
namespace Network
{
    /// <summary>
    /// Loads the end content screen data: a forced story check, top, progress and the item list.
    /// Top and progress use the base response slots, and the forced story DTO is exposed publicly.
    /// </summary>
    public class EndContentTopConnection : AbstractDalnomexApiConnection<EcTopResponseDto, EcProgressResponseDto>
    {
        /// <summary>
		///  強制ストーリー情報
		/// </summary>
        public StoryCheckEcForceStoryResponseDto _forceStoryDto { get; private set; }

        /// <summary>
        /// Filled by the item list callback and passed to UpdateUserItem in OnConnectionSuccess.
        /// </summary>
        private Dalnomex.Api.ItemListResponseDto _itemList;

        public EndContentTopConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
        {
            AddApiMethod(Dalnomex.Api.StoryCheckEcForceStoryRequest.CreateAPI(delegate (Dalnomex.Api.StoryCheckEcForceStoryResponseDto dto)
            {
                this._forceStoryDto = dto;
            }, 0));
            // エンドコンテンツTOP情報API追加
            this.AddApiMethod(EcTopRequest.CreateAPI(delegate (EcTopResponseDto dto)
            {
                this._ResponseDto = dto;
            }, 0));
            // エンドコンテンツ進捗状態取得API追加
            this.AddApiMethod(EcProgressRequest.CreateAPI(null, delegate (EcProgressResponseDto dto)
            {
                this._ResponseDto2 = dto;
            }, 0));
            // エンドコンテンツ素材の開放状況取得API追加
            this.AddApiMethod(Dalnomex.Api.ItemListRequest.CreateAPI(null, delegate (Dalnomex.Api.ItemListResponseDto dto)
            {
                this._itemList = dto;
            }, 1));
            Execute(true, false);
        }

        /// <summary>
        ///  通信成功時のレスポンス処理
        /// </summary>
        /// <param name="executer"></param>
        /// <returns></returns>
        protected override bool OnConnectionSuccess(MonoBehaviour executer)
        {
            // A base failure skips all three updates, including the item list.
            if (!base.OnConnectionSuccess(executer))
            {
                return false;
            }
            // エンドコンテンツ情報更新
            DalnomexDataManager.Instance.UpdateEndContentTop(_ResponseDto);
            DalnomexDataManager.Instance.UpdateEndContentProgress(_ResponseDto2);
            // 開放情報更新
            DalnomexDataManager.Instance.UpdateUserItem(_itemList);
            return true;
        }
    }
}

//-------------- Connections/Api/EndContentUnlockConnection
namespace Network
{
	/// <summary>
	/// Unlocks an end content id and refetches top and progress. The unlock DTO is also exposed
	/// through unlockDto for callers.
	/// </summary>
	public class EndContentUnlockConnection : AbstractDalnomexApiConnection<EcUnlockResponseDto>
	{
		/// <summary>
		///  通信終了後にレスポンスを返す
		/// </summary>
		public EcUnlockResponseDto unlockDto { get; private set; }

		/// <summary>
		///  エンドコンテンツ就任
		/// </summary>
		/// <param name="ecId">エンドコンテンツID</param>
		/// <param name="OnSuccess">通信が成功した時のコールバック</param>
		public EndContentUnlockConnection(string ecId, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			// エンドコンテンツ就任API追加
			this.AddApiMethod(EcUnlockRequest.CreateAPI(ecId, delegate (EcUnlockResponseDto dto)
			{
				// The same DTO instance goes into _ResponseDto for the base class and into
				// unlockDto for callers.
				EcUnlockResponseDto dto2 = dto;
				_ResponseDto = dto2;
				unlockDto = dto2;
			}, 0));
			// エンドコンテンツTOP情報API追加
			this.AddApiMethod(EcTopRequest.CreateAPI(delegate (EcTopResponseDto dto)
			{
				this._ecTop = dto;
			}, 1));
			// エンドコンテンツ進捗状態取得API追加
			this.AddApiMethod(EcProgressRequest.CreateAPI(null, delegate (EcProgressResponseDto dto)
			{
				this._ecProgress = dto;
			}, 1));
			// APIキャッシュ更新設定
			this.SetUpdateableApi(UpdateableApi.UserCharacters | UpdateableApi.UserDress | UpdateableApi.UserCards | UpdateableApi.ItemList | UpdateableApi.UserAlbum, 0);
			this.Execute(true, false);
		}

		/// <summary>
		///  通信成功時のレスポンス処理
		/// </summary>
		/// <param name="executer"></param>
		/// <returns></returns>
		protected override bool OnConnectionSuccess(MonoBehaviour executer)
		{
			if (!base.OnConnectionSuccess(executer))
			{
				return false;
			}
			// エンドコンテンツ情報更新
			DalnomexDataManager.Instance.UpdateEndContentTop(_ecTop);
			DalnomexDataManager.Instance.UpdateEndContentProgress(_ecProgress);
			return true;
		}

		/// <summary>
		///  取得情報格納用
		/// </summary>
		private EcTopResponseDto _ecTop;
		private EcProgressResponseDto _ecProgress;
	}
}

//-------------- Connections/Api/EventCheckFirstAccessConnection
namespace Network
{
	/// <summary>
	/// Asks about first access to an event id with one request, executed with both Execute flags
	/// false and no cache groups marked.
	/// </summary>
	public class EventCheckFirstAccessConnection : AbstractDalnomexApiConnection<Dalnomex.Api.EventCheckFirstAccessResponseDto>
	{
		public EventCheckFirstAccessConnection(string event_id, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			this.AddApiMethod(Dalnomex.Api.EventCheckFirstAccessRequest.CreateAPI(event_id, delegate(Dalnomex.Api.EventCheckFirstAccessResponseDto dto)
			{
				this._ResponseDto = dto;
			}, 1));
			this.Execute(false, false);
		}
	}
}

//-------------- Connections/Api/EventGetConnection
namespace Network
{
	/// <summary>
	/// Loads an event by id. An event.not_found error opens the window created by
	/// CreateBackTitleWindow with the term-expired texts, in place of the base error handling.
	/// </summary>
	public class EventGetConnection : AbstractDalnomexApiConnection<Dalnomex.Api.EventGetResponseDto>
	{
		private const string EVENT_NOTFOUND = "event.not_found";

		public EventGetConnection(string event_id, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			this.AddApiMethod(Dalnomex.Api.EventGetRequest.CreateAPI(event_id, delegate(Dalnomex.Api.EventGetResponseDto dto)
			{
				this._ResponseDto = dto;
			}, 1));
			this.Execute(false, false);
		}

		protected override IEnumerator OnDalnomexError(DalnomexConnectionError error)
		{
			// All three conditions must hold: a non-null error, IsError set, and the exact code.
			// Anything else goes to the base handler.
			if (error != null && error.IsError && error.Code == EVENT_NOTFOUND)
			{
				this.CreateBackTitleWindow(Localize.Get("home.quest.term_expired.title"), Localize.Get("home.quest.term_expired.message"));
				yield break;
			}
			yield return base.OnDalnomexError(error);
			yield break;
		}
	}
}

//-------------- Connections/Api/EventGetStageScoreConnection
namespace Network
{
	/// <summary>
	/// Fetches the score for one stage id. Like the other event getters, it passes false for both
	/// Execute arguments and marks no cache groups.
	/// </summary>
	public class EventGetStageScoreConnection : AbstractDalnomexApiConnection<Dalnomex.Api.EventGetStageScoreResponseDto>
	{
		public EventGetStageScoreConnection(string stage_id, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			this.AddApiMethod(Dalnomex.Api.EventGetStageScoreRequest.CreateAPI(stage_id, delegate(Dalnomex.Api.EventGetStageScoreResponseDto dto)
			{
				this._ResponseDto = dto;
			}, 1));
			this.Execute(false, false);
		}
	}
}

//-------------- Connections/Api/EventMissionListConnection
namespace Network
{
	/// <summary>
	/// Fetches the mission list with no parameters through a single request method.
	/// </summary>
	public class EventMissionListConnection : AbstractDalnomexApiConnection<Dalnomex.Api.MissionListResponseDto>
	{
		public EventMissionListConnection(ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			this.AddApiMethod(Dalnomex.Api.MissionListRequest.CreateAPI(delegate(Dalnomex.Api.MissionListResponseDto dto)
			{
				this._ResponseDto = dto;
			}, 1));
			this.Execute(false, false);
		}
	}
}

//-------------- Connections/Api/ExchangeExecuteConnection
namespace Network
{
	/// <summary>
	/// Exchanges amount of one item and refetches the item list of the same exchangeId in the same
	/// connection. _ResponseDto2 therefore holds the list returned together with the exchange.
	/// </summary>
	public class ExchangeExecuteConnection : AbstractDalnomexApiConnection<ExchangeExecuteResponseDto, ExchangeGetItemListResponseDto>
	{
		public ExchangeExecuteConnection(string exchangeId, string exchangeItemId, int amount, ConnectionSuccess OnSuccess) : base(OnSuccess)
		{
			this.AddApiMethod(Dalnomex.Api.ExchangeExecuteRequest.CreateAPI(exchangeId, exchangeItemId, amount, delegate(Dalnomex.Api.ExchangeExecuteResponseDto dto)
			{
				this._ResponseDto = dto;
			}, 1));
			this.AddApiMethod(Dalnomex.Api.ExchangeGetItemListRequest.CreateAPI(exchangeId, delegate(Dalnomex.Api.ExchangeGetItemListResponseDto dto)
			{
				this._ResponseDto2 = dto;
			}, 2));
		    // Seven user data groups are marked: base, characters, dress, ability, cards, items
		    // and key items.
		    base.SetUpdateableApi(UpdateableApi.UserBase | UpdateableApi.UserCharacters | UpdateableApi.UserDress | UpdateableApi.UserAbility | UpdateableApi.UserCards | UpdateableApi.ItemList | UpdateableApi.UserKeyItem, 0);
            this.Execute(true, false);
		}

		/// <summary>
		/// Waits for the base coroutine on executer; neither outcome adds work afterwards.
		/// </summary>
		public override IEnumerator Connection(MonoBehaviour executer)
		{
			yield return executer.StartCoroutine(base.Connection(executer));
			if (base.state == AbstractDalnomexNetworkConnectionBase.State.CANCEL)
			{
				yield break;
			}
			yield break;
		}
	}
}
