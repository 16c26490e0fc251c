/*
 * Builds batched API connections that, besides a request's own calls, fetch chosen user-data lists
 * in the same round trip and write the results into DalnomexDataManager. A subclass queues its own
 * ApiMethod entries with AddApiMethod and picks extra lists with SetUpdateableApi. Execute then
 * appends one request per set flag, each with a callback that stores its reply in a matching
 * field, adds a master-version check when caching is off, and hands over to the base connection.
 * CreateRequest sends the whole queued list as one RequestAPI. On success the stored replies go to
 * the data manager, then the stacked generic subclasses call a callback with up to nine typed
 * responses.
 */
using TalsaRa;
using TalsaRa.Proteus;
using Dalnomex.Api;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Network
{
    /// <summary>
    /// プロテウスの接続クラスをMelo用に改良した物
    /// </summary>
    public abstract class AbstractDalnomexApiConnection : AbstractDalnomexConnection<RequestAPI<DalnomexResponseDto>, ResponseAPI<DalnomexResponseDto>, DalnomexResponseDto>
    {
        /// <summary>
        /// Flag set chosen by SetUpdateableApi. Each bit tested in Execute queues one extra API,
        /// and the same bit in OnConnectionSuccess writes that API's result out. It starts at 0, so
        /// no extra APIs are queued unless a subclass sets flags.
        /// </summary>
        private UpdateableApi _updateableApi = 0;
        /// <summary>
        /// Reply slots filled by the callbacks Execute passes to each CreateAPI, one slot per flag;
        /// they stay null until set that way and are read in OnConnectionSuccess.
        /// </summary>
        private UserBaseResponseDto _userBase;
        private UserQuartzResponseDto _quartz;
        private UserAccessResponseDto _access;
        private UserCharacterResponseDto _character;
        private UserDressResponseDto _dress;
        private UserAbilityResponseDto _ability;
        private UserCardResponseDto _card;
        private UserDeckResponseDto _deck;
        private ItemListResponseDto _item;
        private UserKeyItemResponseDto _keyItem;
        private UserStageResponseDto _stage;
        private UserAlbumResponseDto _album;
        private FavoriteListResponseDto _favorite;
        private UserVoiceResponseDto _voice;
        private UserChargeBonusResponseDto _chargeBonus;
        private VrkaraokeGetResponseDto _vrKaraoke;

        /// <summary>
        /// Sequence for the extra APIs. 0 means work it out from the queued list (highest sequence
        /// plus one); any other value, such as UPDATABLE_API_ID, is used as given.
        /// </summary>
        private int _sequence;

        /// <summary>
        /// Sequences for APIs that follow the main one (sequence 0): first the checks and lists it
        /// changes, then the lists that follow those.
        /// </summary>
        protected const int UPDATABLE_API_ID = 1;
        protected const int UPDATABLE_API_ID2 = 2;


        private List<ApiMethod<DalnomexResponseDto>> _apiList;
        /// <summary>
        /// Created on first use, so AddApiMethod, GetMaxSequence and CreateRequest never see a null
        /// list. Nothing here clears it, so every entry added to this instance is part of the
        /// request CreateRequest builds.
        /// </summary>
        private List<ApiMethod<DalnomexResponseDto>> _ApiList
        {
            get
            {
                if (_apiList == null)
                {
                    _apiList = new List<ApiMethod<DalnomexResponseDto>>();
                }
                return _apiList;
            }
        }

        /// <summary>
        /// Cache key builder handed to each RequestAPI; null unless SetCachekeyHandler is called.
        /// </summary>
        private CreateCacheKeyHendler _CacheKeyHandler;


        /// <summary>
        /// UpdateableApiに含まれているAPIのレスポンスパラメータを更新する
        /// </summary>
        /// <param name="apis"></param>
        /// <param name="sequence"></param>
        protected void SetUpdateableApi(UpdateableApi apis, int sequence = 0)
        {
            // Replaces rather than merges: a second call drops the flags set by the first. Must
            // run before Execute, which reads both fields.
            _updateableApi = apis;
            _sequence = sequence;
        }

        /// <summary>
        /// 接続時に同時に読み込みするAPIを追加する
        /// </summary>
        /// <param name="dto"></param>
        protected void AddApiMethod(ApiMethod<DalnomexResponseDto> dto)
        {
            int c;
            // Requests are told apart by method name; a second request whose name is already
            // queued is logged and dropped, so the first one stays. A new entry named masterGet is
            // exempt and may be queued more than once.
            if (dto != null)
            {
                for (c = 0; c < _ApiList.Count; c++)
                {
                    if (dto.request.method.Equals(_ApiList[c].request.method) && !dto.request.method.Equals("masterGet"))
                    {
                        Debug.LogError("duplicate api method:" + dto.request.method);
                        return;
                    }
                }
            }
            _ApiList.Add(dto);
        }

        /// <summary>
        /// Highest sequence among queued requests, or 0 for an empty list. Example: entries at
        /// sequences 0 and 1 give 1, so Execute puts the extra APIs at 2.
        /// </summary>
        private int GetMaxSequence()
        {
            int max = 0;
            int c;
            for (c = 0; c < _ApiList.Count; c++)
            {
                max = Math.Max(_ApiList[c].request.sequence, max);
            }
            return max;
        }

        /// <summary>
        /// All flags are turned into queued requests before base.Execute runs. Example: _sequence 0
        /// with only a sequence-0 main request gives useSequence 1, placing the lists after it;
        /// _sequence set to UPDATABLE_API_ID2 puts them at 2 whatever is queued.
        /// </summary>
        protected override void Execute(bool enableCache = false, bool interrupt = false)
        {
            int useSequence = _sequence;
            // A sequence of 0 can't be chosen explicitly through SetUpdateableApi: 0 always means
            // after the last queued request.
            if (_sequence == 0)
            {
                useSequence = GetMaxSequence();
                useSequence++;
            }
            //接続URLの種類に応じて読み込みAPI一覧に追加する
            if ((_updateableApi & UpdateableApi.UserBase) == UpdateableApi.UserBase)
            {
                // Each flag gets a request whose callback stores the reply in the matching field.
                // Each block tests one bit, so any mix of flags can be set together, and all of
                // them share useSequence.
                AddApiMethod(UserBaseRequest.CreateAPI(delegate (UserBaseResponseDto dto) {
                    _userBase = dto;
                }
                , useSequence));
            }
            if ((_updateableApi & UpdateableApi.UserQuartz) == UpdateableApi.UserQuartz)
            {
                AddApiMethod(UserQuartzRequest.CreateAPI(delegate (UserQuartzResponseDto dto) {
                    _quartz = dto;
                }
                , useSequence));
            }
            if ((_updateableApi & UpdateableApi.UserAccess) == UpdateableApi.UserAccess)
            {
                AddApiMethod(UserAccessRequest.CreateAPI(delegate (UserAccessResponseDto dto) {
                    _access = dto;
                }
                , useSequence));
            }
            if ((_updateableApi & UpdateableApi.UserCharacters) == UpdateableApi.UserCharacters)
            {
                AddApiMethod(UserCharacterRequest.CreateAPI(delegate (UserCharacterResponseDto dto) {
                    _character = dto;
                }
                , useSequence));
            }
            if ((_updateableApi & UpdateableApi.UserDress) == UpdateableApi.UserDress)
            {
                AddApiMethod(UserDressRequest.CreateAPI(delegate (UserDressResponseDto dto) {
                    _dress = dto;
                }
                , useSequence));
            }
            if ((_updateableApi & UpdateableApi.UserAbility) == UpdateableApi.UserAbility)
            {
                AddApiMethod(UserAbilityRequest.CreateAPI(delegate (UserAbilityResponseDto dto) {
                    _ability = dto;
                }
                , useSequence));
            }
            if ((_updateableApi & UpdateableApi.UserCards) == UpdateableApi.UserCards)
            {
                AddApiMethod(UserCardRequest.CreateAPI(delegate (UserCardResponseDto dto) {
                    _card = dto;
                }
                , useSequence));
            }
            if ((_updateableApi & UpdateableApi.UserDeck) == UpdateableApi.UserDeck)
            {
                AddApiMethod(UserDeckRequest.CreateAPI(delegate (UserDeckResponseDto dto) {
                    _deck = dto;
                }
                , useSequence));
            }
            if ((_updateableApi & UpdateableApi.ItemList) == UpdateableApi.ItemList)
            {
                // ItemListRequest.CreateAPI takes an extra first argument, passed as null here;
                // the callback is the second argument.
                AddApiMethod(ItemListRequest.CreateAPI(null, delegate (ItemListResponseDto dto) {
                    _item = dto;
                }
                , useSequence));
            }
            if ((_updateableApi & UpdateableApi.UserKeyItem) == UpdateableApi.UserKeyItem)
            {
                AddApiMethod(UserKeyItemRequest.CreateAPI(delegate (UserKeyItemResponseDto dto) {
                    _keyItem = dto;
                }
                , useSequence));
            }
            if ((_updateableApi & UpdateableApi.UserStage) == UpdateableApi.UserStage)
            {
                AddApiMethod(UserStageRequest.CreateAPI(delegate (UserStageResponseDto dto) {
                    _stage = dto;
                }
                , useSequence));
            }

            if ((_updateableApi & UpdateableApi.UserAlbum) == UpdateableApi.UserAlbum)
            {
                AddApiMethod(UserAlbumRequest.CreateAPI(delegate (UserAlbumResponseDto dto) {
                    _album = dto;
                }
                , useSequence));
            }
            if ((_updateableApi & UpdateableApi.FavoriteList) == UpdateableApi.FavoriteList)
            {
                AddApiMethod(FavoriteListRequest.CreateAPI(delegate (FavoriteListResponseDto dto) {
                    _favorite = dto;
                }
                , useSequence));
            }
            if ((_updateableApi & UpdateableApi.UserVoice) == UpdateableApi.UserVoice)
            {
                AddApiMethod(UserVoiceRequest.CreateAPI(delegate (UserVoiceResponseDto dto) {
                    _voice = dto;
                }
                , useSequence));
            }
            if ((_updateableApi & UpdateableApi.UserChargeBonus) == UpdateableApi.UserChargeBonus)
            {
                AddApiMethod(UserChargeBonusRequest.CreateAPI(delegate (UserChargeBonusResponseDto dto) {
                    _chargeBonus = dto;
                }
                , useSequence));
            }
            if ((_updateableApi & UpdateableApi.VRKaraoke) == UpdateableApi.VRKaraoke)
            {
                AddApiMethod(VrkaraokeGetRequest.CreateAPI(delegate (VrkaraokeGetResponseDto dto) {
                    _vrKaraoke = dto;
                }
                , useSequence));
            }
            // The master-version check is hooked in only for uncached requests, and += adds it
            // alongside any handlers already on Intercepter.
            if (!enableCache)
            {
                Intercepter += delegate () {
                    return CheckMasterVersion();
                };
            }
            base.Execute(enableCache,interrupt);
        }

        /// <summary>
        /// Returns null when the master version is unchanged, and otherwise an error with code
        /// client.master_version whose title and message come from Localize. The version object's
        /// Reset is called before the error is returned.
        /// </summary>
        protected DalnomexConnectionError CheckMasterVersion()
        {
            if (DalnomexDataManager.GetMasterVersion().IsVersionChanged())
            {
                DalnomexConnectionError ret = new DalnomexConnectionError("client.master_version");
                // Both handlers answer only for this error's own code and give an empty string for
                // any other code.
                ret.TitleHandler += delegate (string code) {
                    return code == "client.master_version" ? Localize.Get("error_master_version.title") : string.Empty;
                };
                ret.MessageHandler += delegate (string code) {
                    return code == "client.master_version" ? Localize.Get("error_master_version.message") : string.Empty;
                };
                DalnomexDataManager.GetMasterVersion().Reset();
                return ret;
            }
            return null;
        }

        /// <summary>
        /// CreateRequest reads the field when it builds a request, so set it before that; a later
        /// call affects only requests built afterwards.
        /// </summary>
        protected void SetCachekeyHandler(CreateCacheKeyHendler handler)
        {
            _CacheKeyHandler = handler;
        }

        protected override RequestAPI<DalnomexResponseDto> CreateRequest(bool enableCache)
        {
            // Sends every queued ApiMethod, the subclass's own and those Execute added, as one
            // batch with the current cache flag and key handler.
            return new RequestAPI<DalnomexResponseDto>(_ApiList, enableCache, _CacheKeyHandler);
        }

        protected override ProteusConnectionParams GetConnectionParams()
        {
            // Connection settings come from DalnomexNetworkManager, built with the
            // DefaultSerializer of its singleton instance.
            return DalnomexNetworkManager.GetConnectionParams(MonoBehaviourExtendSingleton<DalnomexNetworkManager>.Instance.DefaultSerializer);
        }

        /// <summary>
        /// Runs after a successful response. It copies each bundled response into DalnomexDataManager
        /// for the same flags that queued it in Execute.
        /// </summary>
        protected override bool OnConnectionSuccess(MonoBehaviour executer)
        {
            //接続URLの種類に応じてマネージャのパラメータを更新する
            if ((_updateableApi & UpdateableApi.UserBase) == UpdateableApi.UserBase)
            {
                // UserBase is the only reply checked for null: a missing one fails the whole step
                // before any other list is written. The other replies are passed to the manager as
                // they are, null included.
                if (_userBase == null)
                {
                    return false;
                }
                DalnomexDataManager.Instance.UpdateUserBase(_userBase);
            }
            // Writes go in this order, which differs from Execute only in putting UserAccess
            // before UserQuartz.
            if ((_updateableApi & UpdateableApi.UserAccess) == UpdateableApi.UserAccess)
            {
                DalnomexDataManager.Instance.UpdateUserAccess(_access);
            }
            if ((_updateableApi & UpdateableApi.UserQuartz) == UpdateableApi.UserQuartz)
            {
                DalnomexDataManager.Instance.UpdateUserQuartz(_quartz);
            }
            if ((_updateableApi & UpdateableApi.UserCharacters) == UpdateableApi.UserCharacters)
            {
                DalnomexDataManager.Instance.UpdateUserCharacters(_character);
            }
            if ((_updateableApi & UpdateableApi.UserDress) == UpdateableApi.UserDress)
            {
                DalnomexDataManager.Instance.UpdateUserDress(_dress);
            }
            if ((_updateableApi & UpdateableApi.UserAbility) == UpdateableApi.UserAbility)
            {
                DalnomexDataManager.Instance.UpdateUserAbility(_ability);
            }
            if ((_updateableApi & UpdateableApi.UserCards) == UpdateableApi.UserCards)
            {
                DalnomexDataManager.Instance.UpdateUserCards(_card);
            }
            if ((_updateableApi & UpdateableApi.UserDeck) == UpdateableApi.UserDeck)
            {
                DalnomexDataManager.Instance.UpdateUserDecks(_deck);
            }
            if ((_updateableApi & UpdateableApi.ItemList) == UpdateableApi.ItemList)
            {
                DalnomexDataManager.Instance.UpdateUserItem(_item);
            }
            if ((_updateableApi & UpdateableApi.UserKeyItem) == UpdateableApi.UserKeyItem)
            {
                DalnomexDataManager.Instance.UpdateUserKeyItem(_keyItem);
            }
            if ((_updateableApi & UpdateableApi.UserStage) == UpdateableApi.UserStage)
            {
                DalnomexDataManager.Instance.UpdateUserStage(_stage);
            }
            if ((_updateableApi & UpdateableApi.UserAlbum) == UpdateableApi.UserAlbum)
            {
                DalnomexDataManager.Instance.UpdateUserAlbum(_album);
            }
            if ((_updateableApi & UpdateableApi.FavoriteList) == UpdateableApi.FavoriteList)
            {
                DalnomexDataManager.Instance.UpdateFavoriteList(_favorite);
            }
            if ((_updateableApi & UpdateableApi.UserVoice) == UpdateableApi.UserVoice)
            {
                DalnomexDataManager.Instance.UpdateUserVoice(_voice);
            }
            if ((_updateableApi & UpdateableApi.UserChargeBonus) == UpdateableApi.UserChargeBonus)
            {
                DalnomexDataManager.Instance.UpdateUserChargeBonus(_chargeBonus);
            }
            if ((_updateableApi & UpdateableApi.VRKaraoke) == UpdateableApi.VRKaraoke)
            {
                DalnomexDataManager.Instance.UpdateVRKaraoke(_vrKaraoke);
            }
            // Reaching here means every flagged list was handed over; the generic subclasses take
            // true as the go-ahead to run their callbacks.
            return true;
        }
    }



    /// <summary>
    /// Adds one typed response and a callback that receives it once the data-manager update
    /// succeeds. Each further generic class adds one more type, up to nine, and declares its own
    /// _ConnectionSuccess with a wider delegate, hiding the one in the class above.
    /// </summary>
    public abstract class AbstractDalnomexApiConnection<T1> : AbstractDalnomexApiConnection where T1: class
    {
        /// <summary>
        /// Returning false makes OnConnectionSuccess report failure.
        /// </summary>
        public delegate bool ConnectionSuccess(T1 dto);

        /// <summary>
        /// Nothing here assigns it; the callback gets whatever a derived class stored, or null.
        /// </summary>
        protected T1 _ResponseDto { get; set; }

        /// <summary>
        /// Only the constructor taking a callback sets it; the parameterless one leaves it null,
        /// which skips the callback.
        /// </summary>
        protected AbstractDalnomexApiConnection<T1>.ConnectionSuccess _ConnectionSuccess;

        public AbstractDalnomexApiConnection()
        {
        }

        /// <summary>
        /// Base constructors run without arguments, so fields of the non-generic class keep their
        /// defaults until SetUpdateableApi and AddApiMethod are called.
        /// </summary>
        public AbstractDalnomexApiConnection(AbstractDalnomexApiConnection<T1>.ConnectionSuccess connectionSuccess)
        {
            this._ConnectionSuccess = connectionSuccess;
        }

        protected override bool OnConnectionSuccess(MonoBehaviour executer)
        {
            // The store update runs first; a null callback counts as success.
            if (!base.OnConnectionSuccess(executer) || (this._ConnectionSuccess != null && !this._ConnectionSuccess(this._ResponseDto)))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Each level calls base.OnConnectionSuccess first, so the data-manager update runs once and
    /// then every level's callback runs from the top down. When built through these constructors, a
    /// class sets only its own _ConnectionSuccess, so the hidden fields of the levels above stay
    /// null and pass, leaving just the most derived callback to run.
    /// </summary>
    public abstract class AbstractDalnomexApiConnection<T1, T2> : AbstractDalnomexApiConnection<T1> where T1: class where T2: class
    {
        /// <summary>
        /// Receives the first two responses in order.
        /// </summary>
        public delegate bool ConnectionSuccess(T1 dto, T2 dto2);

        /// <summary>
        /// Second response slot, read here and by the deeper levels.
        /// </summary>
        protected T2 _ResponseDto2 { get; set; }

        protected AbstractDalnomexApiConnection<T1, T2>.ConnectionSuccess _ConnectionSuccess;

        public AbstractDalnomexApiConnection()
        {

        }

        public AbstractDalnomexApiConnection(AbstractDalnomexApiConnection<T1, T2>.ConnectionSuccess connectionSuccess)
        {
            this._ConnectionSuccess = connectionSuccess;
        }

        protected override bool OnConnectionSuccess(MonoBehaviour executer)
        {
            // Example: with a two-type callback, the one-type level's field is null and passes,
            // then this level calls the callback with _ResponseDto and _ResponseDto2; a false from
            // it makes the whole step return false.
            if (!base.OnConnectionSuccess(executer) || (this._ConnectionSuccess != null && !this._ConnectionSuccess(this._ResponseDto, this._ResponseDto2)))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Third level, same pattern with three responses.
    /// </summary>
    public abstract class AbstractDalnomexApiConnection<T1, T2, T3> : AbstractDalnomexApiConnection<T1, T2> where T1 : class where T2 : class where T3: class
    {
        public delegate bool ConnectionSuccess(T1 dto, T2 dto2, T3 dto3);

        protected T3 _ResponseDto3 { get; set; }

        /// <summary>
        /// The new keyword makes the hiding explicit; this is still a separate field from the one
        /// in the two-type level.
        /// </summary>
        protected new AbstractDalnomexApiConnection<T1, T2, T3>.ConnectionSuccess _ConnectionSuccess;

        public AbstractDalnomexApiConnection()
        {
        }

        public AbstractDalnomexApiConnection(AbstractDalnomexApiConnection<T1, T2, T3>.ConnectionSuccess connectionSuccess)
        {
            this._ConnectionSuccess = connectionSuccess;
        }

        protected override bool OnConnectionSuccess(MonoBehaviour executer)
        {
            // Runs the three-argument callback only after the levels above it have passed.
            if (!base.OnConnectionSuccess(executer) || (this._ConnectionSuccess != null && !this._ConnectionSuccess(this._ResponseDto, this._ResponseDto2, this._ResponseDto3)))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Fourth level, same pattern with four responses.
    /// </summary>
    public abstract class AbstractDalnomexApiConnection<T1, T2, T3, T4> : AbstractDalnomexApiConnection<T1, T2, T3> where T1: class where T2: class where T3: class where T4: class
    {
        public delegate bool ConnectionSuccess(T1 dto, T2 dto2, T3 dto3, T4 dto4);
        protected T4 _ResponseDto4 { get; set; }

        protected AbstractDalnomexApiConnection<T1, T2, T3, T4>.ConnectionSuccess _ConnectionSuccess;

        public AbstractDalnomexApiConnection()
        {
        }

        public AbstractDalnomexApiConnection(AbstractDalnomexApiConnection<T1, T2, T3, T4>.ConnectionSuccess connectionSuccess)
        {
            this._ConnectionSuccess = connectionSuccess;
        }

        protected override bool OnConnectionSuccess(MonoBehaviour executer)
        {
            // Runs the four-argument callback only after the levels above it have passed.
            if (!base.OnConnectionSuccess(executer) || (this._ConnectionSuccess != null && !this._ConnectionSuccess(this._ResponseDto, this._ResponseDto2, this._ResponseDto3, this._ResponseDto4)))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Fifth level, same pattern with five responses.
    /// </summary>
    public abstract class AbstractDalnomexApiConnection<T1, T2, T3, T4, T5> : AbstractDalnomexApiConnection<T1, T2, T3, T4> where T1: class where T2: class where T3: class where T4: class where T5: class
    {
        public delegate bool ConnectionSuccess(T1 dto, T2 dto2, T3 dto3, T4 dto4, T5 dto5);
        protected T5 _ResponseDto5 { get; set; }

        protected AbstractDalnomexApiConnection<T1, T2, T3, T4, T5>.ConnectionSuccess _ConnectionSuccess;

        public AbstractDalnomexApiConnection()
        {
        }

        public AbstractDalnomexApiConnection(AbstractDalnomexApiConnection<T1, T2, T3, T4, T5>.ConnectionSuccess connectionSuccess)
        {
            this._ConnectionSuccess = connectionSuccess;
        }

        protected override bool OnConnectionSuccess(MonoBehaviour executer)
        {
            if (!base.OnConnectionSuccess(executer) || (this._ConnectionSuccess != null && !this._ConnectionSuccess(this._ResponseDto, this._ResponseDto2, this._ResponseDto3, this._ResponseDto4, this._ResponseDto5)))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Sixth level, same pattern with six responses.
    /// </summary>
    public abstract class AbstractDalnomexApiConnection<T1, T2, T3, T4, T5, T6> : AbstractDalnomexApiConnection<T1, T2, T3, T4, T5> where T1: class where T2: class where T3: class where T4: class where T5: class where T6: class
    {
        public delegate bool ConnectionSuccess(T1 dto, T2 dto2, T3 dto3, T4 dto4, T5 dto5, T6 dto6);
        protected T6 _ResponseDto6 { get; set; }

        protected AbstractDalnomexApiConnection<T1, T2, T3, T4, T5, T6>.ConnectionSuccess _ConnectionSuccess;

        public AbstractDalnomexApiConnection()
        {
        }

        public AbstractDalnomexApiConnection(AbstractDalnomexApiConnection<T1, T2, T3, T4, T5, T6>.ConnectionSuccess connectionSuccess)
        {
            this._ConnectionSuccess = connectionSuccess;
        }

        protected override bool OnConnectionSuccess(MonoBehaviour executer)
        {
            if (!base.OnConnectionSuccess(executer) || (this._ConnectionSuccess != null && !this._ConnectionSuccess(this._ResponseDto, this._ResponseDto2, this._ResponseDto3, this._ResponseDto4, this._ResponseDto5, this._ResponseDto6)))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Seventh level, same pattern with seven responses.
    /// </summary>
    public abstract class AbstractDalnomexApiConnection<T1, T2, T3, T4, T5, T6, T7> : AbstractDalnomexApiConnection<T1, T2, T3, T4, T5, T6> where T1: class where T2: class where T3: class where T4: class where T5: class where T6: class where T7: class
    {
        public delegate bool ConnectionSuccess(T1 dto, T2 dto2, T3 dto3, T4 dto4, T5 dto5, T6 dto6, T7 dto7);
        protected T7 _ResponseDto7 { get; set; }

        protected AbstractDalnomexApiConnection<T1, T2, T3, T4, T5, T6, T7>.ConnectionSuccess _ConnectionSuccess;

        public AbstractDalnomexApiConnection()
        {
        }

        public AbstractDalnomexApiConnection(AbstractDalnomexApiConnection<T1, T2, T3, T4, T5, T6, T7>.ConnectionSuccess connectionSuccess)
        {
            this._ConnectionSuccess = connectionSuccess;
        }

        protected override bool OnConnectionSuccess(MonoBehaviour executer)
        {
            if (!base.OnConnectionSuccess(executer) || (this._ConnectionSuccess != null && !this._ConnectionSuccess(this._ResponseDto, this._ResponseDto2, this._ResponseDto3, this._ResponseDto4, this._ResponseDto5, this._ResponseDto6, this._ResponseDto7)))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Eighth level, same pattern with eight responses.
    /// </summary>
    public abstract class AbstractDalnomexApiConnection<T1, T2, T3, T4, T5, T6, T7, T8> : AbstractDalnomexApiConnection<T1, T2, T3, T4, T5, T6, T7> where T1: class where T2: class where T3: class where T4: class where T5: class where T6: class where T7: class where T8: class
    {
        public delegate bool ConnectionSuccess(T1 dto, T2 dto2, T3 dto3, T4 dto4, T5 dto5, T6 dto6, T7 dto7, T8 dto8);
        protected T8 _ResponseDto8 { get; set; }

        protected AbstractDalnomexApiConnection<T1, T2, T3, T4, T5, T6, T7, T8>.ConnectionSuccess _ConnectionSuccess;

        public AbstractDalnomexApiConnection()
        {
        }

        public AbstractDalnomexApiConnection(AbstractDalnomexApiConnection<T1, T2, T3, T4, T5, T6, T7, T8>.ConnectionSuccess connectionSuccess)
        {
            this._ConnectionSuccess = connectionSuccess;
        }

        protected override bool OnConnectionSuccess(MonoBehaviour executer)
        {
            if (!base.OnConnectionSuccess(executer) || (this._ConnectionSuccess != null && !this._ConnectionSuccess(this._ResponseDto, this._ResponseDto2, this._ResponseDto3, this._ResponseDto4, this._ResponseDto5, this._ResponseDto6, this._ResponseDto7, this._ResponseDto8)))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Deepest level: nine responses, the most any callback here receives.
    /// </summary>
    public abstract class AbstractDalnomexApiConnection<T1, T2, T3, T4, T5, T6, T7, T8, T9> : AbstractDalnomexApiConnection<T1, T2, T3, T4, T5, T6, T7, T8> where T1: class where T2: class where T3: class where T4: class where T5: class where T6: class where T7: class where T8: class where T9: class
    {
        public delegate bool ConnectionSuccess(T1 dto, T2 dto2, T3 dto3, T4 dto4, T5 dto5, T6 dto6, T7 dto7, T8 dto8, T9 dto9);
        protected T9 _ResponseDto9 { get; set; }

        protected AbstractDalnomexApiConnection<T1, T2, T3, T4, T5, T6, T7, T8, T9>.ConnectionSuccess _ConnectionSuccess;

        public AbstractDalnomexApiConnection()
        {
        }

        public AbstractDalnomexApiConnection(AbstractDalnomexApiConnection<T1, T2, T3, T4, T5, T6, T7, T8, T9>.ConnectionSuccess connectionSuccess)
        {
            this._ConnectionSuccess = connectionSuccess;
        }

        protected override bool OnConnectionSuccess(MonoBehaviour executer)
        {
            // Calls the nine-argument callback only after every level above it has passed; a false
            // from any level stops the chain.
            if (!base.OnConnectionSuccess(executer) || (this._ConnectionSuccess != null && !this._ConnectionSuccess(this._ResponseDto, this._ResponseDto2, this._ResponseDto3, this._ResponseDto4, this._ResponseDto5, this._ResponseDto6, this._ResponseDto7, this._ResponseDto8, this._ResponseDto9)))
            {
                return false;
            }
            return true;
        }
    }
}
