/*
 * Fixed data for the end-content screens: the default EC ID, image asset names, map icon
 * coordinates and two per-character color tables read by EndContentHelper.GetCharacterColor. All
 * members are constants or static readonly collections. readonly stops the fields from being
 * reassigned, but the lists and dictionaries themselves can still be changed at run time, and
 * every caller shares the same instances.
 */
using TalsaRa;
using System.Collections.Generic;
using UnityEngine;

namespace Home.EndContent
{
    /// <summary>
    /// MAP_ICON_POSITION has exactly MAP_ICON_COUNT (6) points, one per icon index 0 to 5.
    /// MAP_ICON_LOAD_POSITION uses the same keys 0 to 5: key 0 maps to an empty list, and keys 1 to
    /// 5 hold 4, 4, 4, 5 and 3 points. Nothing checks these tables against each other, so changing
    /// the icon count means extending both together.
    /// </summary>
    public static class EndContentDefine
    {
        /// <summary>
        /// デフォルトのエンドコンテンツID
        /// </summary>
        public const string DEFAULT_EC_ID = "miy";

        /// <summary>
        /// トップバナー画像
        /// </summary>
        public const string TOP_BG_ASSET = "img_bg_ui-ec-top-01";
        /// <summary>
        /// マップ画像
        /// </summary>
        public const string MAP_BG_ASSET = "img_bg_ui-ec-map-01";

        /// <summary>
        /// ゲート画像
        /// </summary>
        public const string GATE_ASSET_NAME = "img_ui_piece_ec-top";

        /// <summary>
        /// 扉画像
        /// </summary>
        public const string DOOR_ASSET_NAME = "img_ui_piece_ec-door";

        /// <summary>
        /// アイコン画像のPrefix
        /// </summary>
        public const string ICON_ASSET_PREFIX = "img_ui_piece_ec-0";

        /// <summary>
        /// ステージ画像のPrefix
        /// </summary>
        public const string STAGE_ASSET_PREFIX = "img_ui_list_ec-stage-0";

        /// <summary>
        /// マップ上のアイコンに表示する最大数
        /// </summary>
        public const int MAP_ICON_COUNT = 6;

        /// <summary>
        /// マップ上のアイコンに表示する位置
        /// </summary>
        public static readonly List<Vector3> MAP_ICON_POSITION = new List<Vector3>()
        {
            new Vector3(-153,  537, 0),
            new Vector3( 377,  413, 0),
            new Vector3( -40,   30, 0),
            new Vector3(-433, -210, 0),
            new Vector3( 100, -559, 0),
            new Vector3( 450, -317, 0),
        };

        /// <summary>
        /// マップ上のアイコンの配置位置
        /// </summary>
        public static readonly Dictionary<int, List<Vector3>> MAP_ICON_LOAD_POSITION = new Dictionary<int, List<Vector3>>() {
            { 0, new List<Vector3>()},
            { 1, new List<Vector3>(){
                new Vector3(-28, 439, 0),
                new Vector3( 52, 409, 0),
                new Vector3( 138, 392, 0),
                new Vector3( 228, 380, 0),
            }},{ 2, new List<Vector3>(){
                new Vector3(266, 300, 0),
                new Vector3(210, 249, 0),
                new Vector3(162, 188, 0),
                new Vector3(111, 125, 0),
            }},{ 3, new List<Vector3>(){
                new Vector3(-142, -72, 0),
                new Vector3(-199, -113, 0),
                new Vector3(-262, -149, 0),
                new Vector3(-327, -183, 0),
            }},{ 4, new List<Vector3>(){
                new Vector3(-300, -314, 0),
                new Vector3(-216, -353, 0),
                new Vector3(-149, -412, 0),
                new Vector3(-90, -473, 0),
                new Vector3(-38, -533, 0),
            }},{ 5, new List<Vector3>(){
                new Vector3(215, -540, 0),
                new Vector3(280, -495, 0),
                new Vector3(344, -449, 0),
            }}
        };

        /// <summary>
        /// Keyed by character ID, since GetCharacterColor looks colors up with a character ID; the
        /// first key reuses DEFAULT_EC_ID. A character missing here gets Color.red and a logged
        /// warning. Color32 channels are bytes that become Color channels divided by 255, so (0xff,
        /// 0x1a, 0x00) becomes roughly (1.0, 0.10, 0.0).
        /// </summary>
        public static readonly Dictionary<string, Color32> CHARACTER_COLOR1 = new Dictionary<string, Color32>
        {
            { DEFAULT_EC_ID, new Color32(0xff, 0x1a, 0x00, 0xff)}, // miy 初期火カラー薄
            { "sio", new Color32(0x08, 0x00, 0xff, 0xff)}, // sio
            { "sak", new Color32(0xff, 0x00, 0x59, 0xff) }, // sak
            { "nao", new Color32(0xff, 0x1a, 0x00, 0xff) }, // nao
            { "yui", new Color32(0x00, 0xa0, 0xff, 0xff) }, // yui
            { "mat", new Color32(0x91, 0x00, 0xff, 0xff) }, // mat
            { "non", new Color32(0xff, 0x2c, 0x7f, 0xff) }, // non
            { "air", new Color32(0xd1, 0xff, 0x00, 0xff) }, // air
            { "koh", new Color32(0xff, 0x2f, 0x00, 0xff) }, // koh
            { "tum", new Color32(0xbf, 0x94, 0xff, 0xff) }, // tum
            { "rei", new Color32(0x66, 0x00, 0xff, 0xff) }, // rei
            { "rih", new Color32(0x10, 0x16, 0x0f, 0xff) }, // rih
        };

        /// <summary>
        /// Holds the same twelve keys as CHARACTER_COLOR1 and supplies the second color of the
        /// pair; a missing key falls back to Color.yellow. Every entry is fully opaque (alpha
        /// 0xff).
        /// </summary>
        public static readonly Dictionary<string, Color32> CHARACTER_COLOR2 = new Dictionary<string, Color32>
        {
            { DEFAULT_EC_ID, new Color32(0xff, 0x5b, 0x5b, 0xff)}, // miy 初期火カラー濃
            { "sio", new Color32(0x3e, 0xff, 0xf7, 0xff)}, // sio
            { "sak", new Color32(0xfb, 0x90, 0xd0, 0xff) }, // sak
            { "nao", new Color32(0xff, 0x83, 0x00, 0xff) }, // nao
            { "yui", new Color32(0x5b, 0xff, 0xb4, 0xff) }, // yui
            { "mat", new Color32(0x56, 0x73, 0xff, 0xff) }, // mat
            { "non", new Color32(0xff, 0xd5, 0xd6, 0xff) }, // non
            { "air", new Color32(0xf4, 0xff, 0x47, 0xff) }, // air
            { "koh", new Color32(0xff, 0xc9, 0xa6, 0xff) }, // koh
            { "tum", new Color32(0xe2, 0xfc, 0xff, 0xff) }, // tum
            { "rei", new Color32(0xee, 0xa5, 0xff, 0xff) }, // rei
            { "rih", new Color32(0xff, 0xff, 0xff, 0xff) }, // rih
        };
    }
}
