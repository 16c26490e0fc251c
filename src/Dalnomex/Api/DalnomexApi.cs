/*
 * Builds typed wrappers for calls to a Dalnomex server through the TalsaRa.Proteus API layer. Each
 * request class holds a method name, a settable sequence number and the constructor arguments, and
 * rebuilds its body dictionary with snake_case keys whenever body is read. Its static CreateAPI
 * builds the request, wraps the caller's typed callback in the matching response class, and
 * returns both together in an ApiMethod<DalnomexResponseDto>. When a call succeeds, the response
 * object receives the whole DalnomexResponseDto envelope and passes only its own field to the
 * callback. Some response classes stand alone and are built directly from a callback.
 */
using System;
using System.Collections.Generic;

namespace Dalnomex.Api {

    /// <summary>
    /// Request wrapper for the "friendFollow" call. Each request class in this file pairs a method
    /// name with a body dictionary, and its CreateAPI joins it with the matching response class.
    /// The response reads the DalnomexResponseDto field of the same name, so a rename on one side must
    /// be matched on the other.
    /// </summary>
    public class FriendFollowRequest : TalsaRa.Proteus.IApiRequestMethod {
        /// <summary>
        /// Stored exactly as given; no check is made, so a null or empty id goes into the body
        /// unchanged.
        /// </summary>
        private string _user_id;
        /// <summary>
        /// seq defaults to 0 and goes into sequence, which has a public setter and can be changed
        /// after construction.
        /// </summary>
        public FriendFollowRequest(string user_id, int seq = 0) {
            _user_id = user_id;
            sequence = seq;
        }
        public string method {
            get { return "friendFollow"; }
        }
        public int sequence { get; set; }
        public Dictionary<string, object> body {
            get {
                // A new dictionary is built on every read of body, so editing a returned
                // dictionary changes only that copy, and two reads give equal but separate
                // objects.
                Dictionary<string, object> body = new Dictionary<string, object>();
                // For example, new FriendFollowRequest("u42").body holds the single entry
                // "user_id" → "u42".
                body.Add("user_id", _user_id);
                return body;
            }
        }
        /// <summary>
        /// Passes user_id and seq to the constructor unchanged and pairs the request with a
        /// FriendFollowResponse that holds onSuccess, so the caller gets one object carrying both
        /// halves of the call.
        /// </summary>
        public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(
        string user_id,
        Action<FriendFollowResponseDto> onSuccess, int seq = 0) {
            FriendFollowRequest request = new FriendFollowRequest(user_id,seq);
            FriendFollowResponse response = new FriendFollowResponse(onSuccess);
            return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(request, response);
        }
    }

    public class FriendFollowResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<FriendFollowResponseDto> _onSuccess;
        /// <summary>
        /// A null onSuccess is accepted here and only takes effect in OnSuccess.
        /// </summary>
        public FriendFollowResponse(Action<FriendFollowResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        /// <summary>
        /// The callback is checked before data is touched: with a null callback nothing is read,
        /// while with a callback set data is dereferenced directly, so a null envelope throws
        /// NullReferenceException. A null friendFollow field is passed on to the callback as null.
        /// </summary>
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                _onSuccess(data.friendFollow);
            }
        }
        /// <summary>
        /// Returns null, so this pair offers no ready-made response object; every response class in
        /// this file does the same.
        /// </summary>
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    /// <summary>
    /// Takes only seq, because friendList sends no arguments.
    /// </summary>
    public class FriendListRequest : TalsaRa.Proteus.IApiRequestMethod {
        public FriendListRequest(int seq = 0) {
            sequence = seq;
        }
        public string method {
            get { return "friendList"; }
        }
        public int sequence { get; set; }
        public Dictionary<string, object> body {
            get {
                // The body is always empty: new FriendListRequest().body has Count 0, and a fresh
                // empty dictionary comes back on each read.
                Dictionary<string, object> body = new Dictionary<string, object>();
                return body;
            }
        }
        /// <summary>
        /// Unlike the user-based calls, CreateAPI needs only the callback and an optional seq.
        /// </summary>
        public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(
        Action<FriendListResponseDto> onSuccess, int seq = 0) {
            FriendListRequest request = new FriendListRequest(seq);
            FriendListResponse response = new FriendListResponse(onSuccess);
            return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(request, response);
        }
    }

    public class FriendListResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<FriendListResponseDto> _onSuccess;
        public FriendListResponse(Action<FriendListResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                // Hands over data.friendList as it stands; if the envelope lacks that field the
                // callback receives null.
                _onSuccess(data.friendList);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    /// <summary>
    /// Same shape as FriendFollowRequest: one user_id entry, with only the method string and the
    /// response field differing.
    /// </summary>
    public class FriendRemoveRequest : TalsaRa.Proteus.IApiRequestMethod {
        private string _user_id;
        public FriendRemoveRequest(string user_id, int seq = 0) {
            _user_id = user_id;
            sequence = seq;
        }
        public string method {
            get { return "friendRemove"; }
        }
        public int sequence { get; set; }
        public Dictionary<string, object> body {
            get {
                Dictionary<string, object> body = new Dictionary<string, object>();
                // Uses the same "user_id" key as the follow and unfavorite bodies, so for one id
                // the three bodies are equal.
                body.Add("user_id", _user_id);
                return body;
            }
        }
        public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(
        string user_id,
        Action<FriendRemoveResponseDto> onSuccess, int seq = 0) {
            // Argument order user_id then seq matches the constructor.
            FriendRemoveRequest request = new FriendRemoveRequest(user_id,seq);
            FriendRemoveResponse response = new FriendRemoveResponse(onSuccess);
            return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(request, response);
        }
    }

    public class FriendRemoveResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<FriendRemoveResponseDto> _onSuccess;
        public FriendRemoveResponse(Action<FriendRemoveResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                // Reads friendRemove, so the callback sees only that field of the envelope.
                _onSuccess(data.friendRemove);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    public class FriendSearchRequest : TalsaRa.Proteus.IApiRequestMethod {
        /// <summary>
        /// Stored under the key "search_id", not "user_id", so a search body is distinct from the
        /// other friend calls.
        /// </summary>
        private string _search_id;
        public FriendSearchRequest(string search_id, int seq = 0) {
            _search_id = search_id;
            sequence = seq;
        }
        public string method {
            get { return "friendSearch"; }
        }
        public int sequence { get; set; }
        public Dictionary<string, object> body {
            get {
                Dictionary<string, object> body = new Dictionary<string, object>();
                // For example, new FriendSearchRequest("abc").body gives "search_id" → "abc"; a
                // null search_id is added as a null value.
                body.Add("search_id", _search_id);
                return body;
            }
        }
        public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(
        string search_id,
        Action<FriendSearchResponseDto> onSuccess, int seq = 0) {
            // Passes search_id and seq unchanged into a new FriendSearchRequest.
            FriendSearchRequest request = new FriendSearchRequest(search_id,seq);
            FriendSearchResponse response = new FriendSearchResponse(onSuccess);
            return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(request, response);
        }
    }

    public class FriendSearchResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<FriendSearchResponseDto> _onSuccess;
        public FriendSearchResponse(Action<FriendSearchResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                // Hands over data.friendSearch; a null field reaches the callback as null.
                _onSuccess(data.friendSearch);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    /// <summary>
    /// One user_id entry under the method "friendUnfavorite".
    /// </summary>
    public class FriendUnfavoriteRequest : TalsaRa.Proteus.IApiRequestMethod {
        private string _user_id;
        public FriendUnfavoriteRequest(string user_id, int seq = 0) {
            _user_id = user_id;
            sequence = seq;
        }
        public string method {
            get { return "friendUnfavorite"; }
        }
        public int sequence { get; set; }
        public Dictionary<string, object> body {
            get {
                Dictionary<string, object> body = new Dictionary<string, object>();
                // Same "user_id" key as follow and remove; only the method string tells them
                // apart.
                body.Add("user_id", _user_id);
                return body;
            }
        }
        public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(
        string user_id,
        Action<FriendUnfavoriteResponseDto> onSuccess, int seq = 0) {
            // Builds the request and wraps onSuccess in a FriendUnfavoriteResponse.
            FriendUnfavoriteRequest request = new FriendUnfavoriteRequest(user_id,seq);
            FriendUnfavoriteResponse response = new FriendUnfavoriteResponse(onSuccess);
            return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(request, response);
        }
    }

    public class FriendUnfavoriteResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<FriendUnfavoriteResponseDto> _onSuccess;
        public FriendUnfavoriteResponse(Action<FriendUnfavoriteResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                // Reads friendUnfavorite from the shared envelope.
                _onSuccess(data.friendUnfavorite);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    /// <summary>
    /// First class in this file to send two values: a series id and a flag.
    /// </summary>
    public class GachaAppearanceRateRequest : TalsaRa.Proteus.IApiRequestMethod {
        private string _gacha_series_id;
        /// <summary>
        /// Kept as bool and added to the body as a boxed bool, not as the text "true" or "false".
        /// </summary>
        private bool _is_fixed_reward;
        public GachaAppearanceRateRequest(string gacha_series_id, bool is_fixed_reward, int seq = 0) {
            _gacha_series_id = gacha_series_id;
            _is_fixed_reward = is_fixed_reward;
            sequence = seq;
        }
        public string method {
            get { return "gachaAppearanceRate"; }
        }
        public int sequence { get; set; }
        public Dictionary<string, object> body {
            get {
                Dictionary<string, object> body = new Dictionary<string, object>();
                body.Add("gacha_series_id", _gacha_series_id);
                // For example, ("s1", true) gives "gacha_series_id" → "s1" and "is_fixed_reward" →
                // true.
                body.Add("is_fixed_reward", _is_fixed_reward);
                return body;
            }
        }
        public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(
        string gacha_series_id,
        bool is_fixed_reward,
        Action<GachaAppearanceRateResponseDto> onSuccess, int seq = 0) {
            // The arguments keep the order gacha_series_id, is_fixed_reward, seq, as the
            // constructor expects.
            GachaAppearanceRateRequest request = new GachaAppearanceRateRequest(gacha_series_id,is_fixed_reward,seq);
            GachaAppearanceRateResponse response = new GachaAppearanceRateResponse(onSuccess);
            return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(request, response);
        }
    }

    public class GachaAppearanceRateResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<GachaAppearanceRateResponseDto> _onSuccess;
        public GachaAppearanceRateResponse(Action<GachaAppearanceRateResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                // Reads gachaAppearanceRate; the callback gets that field alone.
                _onSuccess(data.gachaAppearanceRate);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    public class GachaDrawRequest : TalsaRa.Proteus.IApiRequestMethod {
        private string _gacha_series_id;
        private string _gacha_id;
        /// <summary>
        /// Passed through as given, with no range check; zero or negative counts reach the body
        /// unchanged.
        /// </summary>
        private int _draw_count;
        public GachaDrawRequest(string gacha_series_id, string gacha_id, int draw_count, int seq = 0) {
            _gacha_series_id = gacha_series_id;
            _gacha_id = gacha_id;
            _draw_count = draw_count;
            sequence = seq;
        }
        public string method {
            get { return "gachaDraw"; }
        }
        public int sequence { get; set; }
        public Dictionary<string, object> body {
            get {
                // The keys are distinct, so none of the three Add calls can fail on a duplicate
                // key. For example, ("s1", "g7", 10) yields gacha_series_id "s1", gacha_id "g7"
                // and draw_count 10 as a boxed int.
                Dictionary<string, object> body = new Dictionary<string, object>();
                body.Add("gacha_series_id", _gacha_series_id);
                body.Add("gacha_id", _gacha_id);
                body.Add("draw_count", _draw_count);
                return body;
            }
        }
        public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(
        string gacha_series_id,
        string gacha_id,
        int draw_count,
        Action<GachaDrawResponseDto> onSuccess, int seq = 0) {
            // Forwards all three values and seq in constructor order; swapping the two string
            // arguments here would compile but send the ids under the wrong keys.
            GachaDrawRequest request = new GachaDrawRequest(gacha_series_id,gacha_id,draw_count,seq);
            GachaDrawResponse response = new GachaDrawResponse(onSuccess);
            return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(request, response);
        }
    }

    public class GachaDrawResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<GachaDrawResponseDto> _onSuccess;
        public GachaDrawResponse(Action<GachaDrawResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                // Reads gachaDraw; the callback sees only that field.
                _onSuccess(data.gachaDraw);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    public class GachaGetRequest : TalsaRa.Proteus.IApiRequestMethod {
        private string _gacha_series_id;
        /// <summary>
        /// The series id is the only argument sent.
        /// </summary>
        public GachaGetRequest(string gacha_series_id, int seq = 0) {
            _gacha_series_id = gacha_series_id;
            sequence = seq;
        }
        public string method {
            get { return "gachaGet"; }
        }
        public int sequence { get; set; }
        public Dictionary<string, object> body {
            get {
                Dictionary<string, object> body = new Dictionary<string, object>();
                // For example, "s1" gives the one entry "gacha_series_id" → "s1".
                body.Add("gacha_series_id", _gacha_series_id);
                return body;
            }
        }
        public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(
        string gacha_series_id,
        Action<GachaGetResponseDto> onSuccess, int seq = 0) {
            // Builds the request from gacha_series_id and seq and pairs it with a
            // GachaGetResponse.
            GachaGetRequest request = new GachaGetRequest(gacha_series_id,seq);
            GachaGetResponse response = new GachaGetResponse(onSuccess);
            return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(request, response);
        }
    }

    public class GachaGetResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<GachaGetResponseDto> _onSuccess;
        public GachaGetResponse(Action<GachaGetResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                // Reads gachaGet from the envelope.
                _onSuccess(data.gachaGet);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    /// <summary>
    /// Like FriendListRequest, it carries no arguments beyond seq.
    /// </summary>
    public class GachaListRequest : TalsaRa.Proteus.IApiRequestMethod {
        public GachaListRequest(int seq = 0) {
            sequence = seq;
        }
        public string method {
            get { return "gachaList"; }
        }
        public int sequence { get; set; }
        public Dictionary<string, object> body {
            get {
                // Always an empty dictionary, newly built on each read.
                Dictionary<string, object> body = new Dictionary<string, object>();
                return body;
            }
        }
        public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(
        Action<GachaListResponseDto> onSuccess, int seq = 0) {
            // Builds the request from seq alone and pairs it with a GachaListResponse.
            GachaListRequest request = new GachaListRequest(seq);
            GachaListResponse response = new GachaListResponse(onSuccess);
            return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(request, response);
        }
    }

    public class GachaListResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<GachaListResponseDto> _onSuccess;
        public GachaListResponse(Action<GachaListResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                // Reads gachaList from the envelope.
                _onSuccess(data.gachaList);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    /// <summary>
    /// Built directly from a callback, with no request class here; it forwards data.giftCount.
    /// </summary>
    public class GiftCountResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<GiftCountResponseDto> _onSuccess;
        public GiftCountResponse(Action<GiftCountResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                // The same null rules hold: with no callback data is never read, and with one a
                // null envelope throws.
                _onSuccess(data.giftCount);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    public class GiftHistoryRequest : TalsaRa.Proteus.IApiRequestMethod {
        /// <summary>
        /// Sent as given; no lower or upper bound is enforced.
        /// </summary>
        private int _limit;
        private int _offset;
        /// <summary>
        /// limit comes before offset in the parameters, and CreateAPI uses the same order.
        /// </summary>
        public GiftHistoryRequest(int limit, int offset, int seq = 0) {
            _limit = limit;
            _offset = offset;
            sequence = seq;
        }
        public string method {
            get { return "giftHistory"; }
        }
        public int sequence { get; set; }
        public Dictionary<string, object> body {
            get {
                Dictionary<string, object> body = new Dictionary<string, object>();
                // For example, limit 20 and offset 40 give "limit" → 20 and "offset" → 40 as boxed
                // ints; zero or negative values pass through unchanged.
                body.Add("limit", _limit);
                body.Add("offset", _offset);
                return body;
            }
        }
        public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(
        int limit,
        int offset,
        Action<GiftHistoryResponseDto> onSuccess, int seq = 0) {
            // Passes limit, offset and seq in constructor order; the two ints share a type, so a
            // swap here would compile unnoticed.
            GiftHistoryRequest request = new GiftHistoryRequest(limit,offset,seq);
            GiftHistoryResponse response = new GiftHistoryResponse(onSuccess);
            return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(request, response);
        }
    }

    public class GiftHistoryResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<GiftHistoryResponseDto> _onSuccess;
        public GiftHistoryResponse(Action<GiftHistoryResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                // Reads giftHistory from the envelope.
                _onSuccess(data.giftHistory);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    /// <summary>
    /// Built directly from a callback; it forwards data.giftList.
    /// </summary>
    public class GiftListResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<GiftListResponseDto> _onSuccess;
        public GiftListResponse(Action<GiftListResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                _onSuccess(data.giftList);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    /// <summary>
    /// Built directly from a callback; it forwards data.giftOpen.
    /// </summary>
    public class GiftOpenResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<GiftOpenResponseDto> _onSuccess;
        public GiftOpenResponse(Action<GiftOpenResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                _onSuccess(data.giftOpen);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    /// <summary>
    /// Built directly from a callback; it forwards data.giftSortList.
    /// </summary>
    public class GiftSortListResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<GiftSortListResponseDto> _onSuccess;
        public GiftSortListResponse(Action<GiftSortListResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                _onSuccess(data.giftSortList);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    /// <summary>
    /// Built directly from a callback; it forwards data.honorSelect.
    /// </summary>
    public class HonorSelectResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<HonorSelectResponseDto> _onSuccess;
        public HonorSelectResponse(Action<HonorSelectResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                _onSuccess(data.honorSelect);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    /// <summary>
    /// The class name does not match the call: the method string is "userPackageInfo", and the
    /// paired response reads the field of that name, so renaming the class does not affect what is
    /// sent or read.
    /// </summary>
    public class IAPInfoRequset : TalsaRa.Proteus.IApiRequestMethod {
        public IAPInfoRequset(int seq = 0) {
            sequence = seq;
        }
        public string method {
            get { return "userPackageInfo"; }
        }
        public int sequence { get; set; }
        public Dictionary<string, object> body {
            get {
                Dictionary<string, object> body = new Dictionary<string, object>();
                // Always empty; the call carries no arguments.
                return body;
            }
        }
        public static TalsaRa.Proteus.ApiMethod<DalnomexResponseDto> CreateAPI(
        Action<IAPInfoDataResponseDto> onSuccess, int seq = 0) {
            // Pairs the request with IAPInfoResponse, whose callback type is
            // IAPInfoDataResponseDto.
            IAPInfoRequset request = new IAPInfoRequset(seq);
            IAPInfoResponse response = new IAPInfoResponse(onSuccess);
            return new TalsaRa.Proteus.ApiMethod<DalnomexResponseDto>(request, response);
        }
    }

    public class IAPInfoResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<IAPInfoDataResponseDto> _onSuccess;
        public IAPInfoResponse(Action<IAPInfoDataResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                // Reads userPackageInfo, which follows the method string rather than the class
                // names.
                _onSuccess(data.userPackageInfo);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    /// <summary>
    /// Built directly from a callback; it forwards data.invitationGetRegistrationStatus.
    /// </summary>
    public class InvitationGetRegistrationStatusResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<InvitationGetRegistrationStatusResponseDto> _onSuccess;
        public InvitationGetRegistrationStatusResponse(Action<InvitationGetRegistrationStatusResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                _onSuccess(data.invitationGetRegistrationStatus);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    /// <summary>
    /// Built directly from a callback; it forwards data.invitationGet.
    /// </summary>
    public class InvitationGetResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<InvitationGetResponseDto> _onSuccess;
        public InvitationGetResponse(Action<InvitationGetResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                _onSuccess(data.invitationGet);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

    /// <summary>
    /// Built directly from a callback; it forwards data.invitationRegister.
    /// </summary>
    public class InvitationRegisterResponse : TalsaRa.Proteus.IApiResponseMethod<DalnomexResponseDto> {
        private Action<InvitationRegisterResponseDto> _onSuccess;
        public InvitationRegisterResponse(Action<InvitationRegisterResponseDto> onSuccess) {
            _onSuccess = onSuccess;
        }
        public void OnSuccess(DalnomexResponseDto data) {
            if (_onSuccess != null) {
                // As in every response here, a null callback skips the call and leaves data
                // unread.
                _onSuccess(data.invitationRegister);
            }
        }
        public DalnomexResponseDto DebugResponse() {
            return null;
        }
    }

}
