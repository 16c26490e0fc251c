/*
 * Carries a finished stage's results in the "questEnd" call: the stage id, a token, per-wave enemy
 * lists, several integer damage and turn figures, and each player's remaining HP. The constructor
 * stores every value as given, body copies them into a fresh dictionary under snake_case keys on
 * each read, and CreateAPI pairs the request with a QuestEndResponse so the caller's callback
 * receives the questEnd field of the response. No value is range-checked; for example, negative
 * damages or an empty HP list are sent as given.
 */
using System.Collections.Generic;
using System;
using TalsaRa.Proteus;
using MsgPack.Serialization;

namespace Dalnomex.Api
{
    /// <summary>
    /// One wave's entry in the "waves" list. Only enemies is marked for MessagePack, at member
    /// index 0, so a wave serializes as a single-member entry holding its string list.
    /// </summary>
    [Serializable]
    public class QuestEndWavesDto
    {
        [MessagePackMember(0)] public System.Collections.Generic.List<System.String> enemies;
    }
    public class QuestEndRequest : IApiRequestMethod
    {
        private string _stage_id;
        private string _token;
        /// <summary>
        /// The waves and HP lists are kept by reference, so edits the caller makes before body is
        /// read are included.
        /// </summary>
        private List<QuestEndWavesDto> _waves;
        private int _max_damage;
        private int _average_damage;
        private int _battle_turn;
        private int _max_boss_damage;
        private int _total_damage;
        private int _player_command_count;
        private List<int> _player_remain_hp_list;
        private int _attack_score;
        /// <summary>
        /// Takes every figure ready-made; nothing is derived here, so average_damage, for instance,
        /// is not recomputed from total_damage and battle_turn.
        /// </summary>
        public QuestEndRequest(string stage_id, string token, List<QuestEndWavesDto> waves, int max_damage, int average_damage, int battle_turn, int max_boss_damage, int total_damage, int player_command_count, List<int> player_remain_hp_list, int attack_score, int seq=0)
        {
            _stage_id = stage_id;
            _token = token;
            _waves = waves;
            _max_damage = max_damage;
            _average_damage = average_damage;
            _battle_turn = battle_turn;
            _max_boss_damage = max_boss_damage;
            _total_damage = total_damage;
            _player_command_count = player_command_count;
            _player_remain_hp_list = player_remain_hp_list;
            _attack_score = attack_score;
            sequence = seq;
        }
        public string method { get { return "questEnd"; } }
        public int sequence { set; get; }
        public Dictionary<string, object> body
        {
            get
            {
                // Adds eleven keys, each once, so Add cannot throw on a duplicate; null lists or
                // strings become null values under their keys.
                var body = new Dictionary<string, object>();
                body.Add("stage_id", _stage_id);
                body.Add("token", _token);
                body.Add("waves", _waves);
                body.Add("max_damage", _max_damage);
                body.Add("average_damage", _average_damage);
                body.Add("battle_turn", _battle_turn);
                body.Add("max_boss_damage", _max_boss_damage);
                body.Add("total_damage", _total_damage);
                body.Add("player_command_count", _player_command_count);
                body.Add("player_remain_hp_list", _player_remain_hp_list);
                body.Add("attack_score", _attack_score);
                return body;
            }
        }
        /// <summary>
        /// Forwards all eleven figures to the request constructor in the same order, then wraps it
        /// with the response built from onSuccess.
        /// </summary>
        public static ApiMethod<DalnomexResponseDto> CreateAPI(string stage_id, string token, List<QuestEndWavesDto> waves, int max_damage, int average_damage, int battle_turn, int max_boss_damage, int total_damage, int player_command_count, List<int> player_remain_hp_list, int attack_score, Action<QuestEndResponseDto> onSuccess, int seq=0)
        {
            var req = new QuestEndRequest(stage_id, token, waves, max_damage, average_damage, battle_turn, max_boss_damage, total_damage, player_command_count, player_remain_hp_list, attack_score, seq);
            var res = new QuestEndResponse(onSuccess);
            return new ApiMethod<DalnomexResponseDto>(req, res);
        }
    }
}
