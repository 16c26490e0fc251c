/*
 * Builds the body of a receive-result window: a total message, an optional notice, and one line
 * per kind of gift opened, and then sizes its container to fit. Initialize picks giftbox or
 * mission text keys by WindowType and sets the labels in a fixed order, because the list layout
 * reads the heights and anchors of the labels above it. _ConvertGiftTypeCountFormat merges opened
 * gifts by type, adds up their quantities, and counts the lines it writes into
 * _openedTextLineCount. SetOpenedGiftListLabel uses that count to set the container height, and
 * ContentsHeight passes that height on to GiftReceiveWindow for sizing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using UnityEngine;

namespace Home.GiftBox
{
    public class GiftReceiveContents : TalsaRa.MonoBehaviourExtend
    {

        private const string PREFAB_PATH = "Prefabs/Window/GiftBox/GiftReceiveContents";

        public enum WindowType
        {
            GIFTBOX,
            MISSION
        }

        [SerializeField]
        private UIWidget _container;

        [SerializeField]
        private UILabel _resultMessageLbl;

        [SerializeField]
        private UILabel _noticeLbl;

        [SerializeField]
        private UILabel _openedGiftListLbl;

        [SerializeField]
        private UIWidget _openedBaseImg;

        /// <summary>
        /// Rebuilt on each conversion; one entry per opened type with its summed count and text
        /// key.
        /// </summary>
        private Dictionary<GameEnum.GiftOpenedType, OpenedData> _giftOpenedTypeDic;

        /// <summary>
        /// The list label's font size serves as the height of one text line when sizing the
        /// container.
        /// </summary>
        private int GiftListFontSize { get { return _openedGiftListLbl.fontSize; } }

        /// <summary>
        /// The container height set by SetOpenedGiftListLabel, so it is only meaningful after
        /// Initialize.
        /// </summary>
        public int ContentsHeight { get { return _container.height; } }

        /// <summary>
        /// Written by _ConvertGiftTypeCountFormat and read afterwards for the container height.
        /// </summary>
        private int _openedTextLineCount;

        public static GiftReceiveContents Create(GameObject parent)
        {
            GiftReceiveContents instance = Instantiate<GiftReceiveContents>(Resources.Load<GiftReceiveContents>(PREFAB_PATH));
            instance.AddChildWithLocalTransform(instance.gameObject, parent);
            // Puts the contents on the parent's layer.
            instance.SetLayer(parent.layer);
            return instance;
        }

        public void Initialize(Network.GiftOpenListInfo info, WindowType wType = WindowType.GIFTBOX)
        {
            // info.total goes in as the format argument of the chosen result message.
            var message = wType == WindowType.GIFTBOX ? "giftbox.receive_result.message" : "mission.receive_result.message";
            SetResultLabel(Localize.Get(message, info.total));
            // The error code decides only whether a notice is shown; the notice text is a fixed
            // localized string, not the code.
            SetErrorLabel(info.errCode, wType);
            // Must come last: its layout reads the result and notice label sizes set by the two
            // calls above.
            SetOpenedGiftListLabel(info.GiftOpenedInfoList);
        }


        private void SetResultLabel(string message)
        {
            _resultMessageLbl.text = message;
        }

        private void SetErrorLabel(string message, WindowType wType)
        {
            // With no error, the notice is emptied and its anchors and height go to zero so it
            // adds no space to the list position below.
            if (string.IsNullOrEmpty(message))
            {
                _noticeLbl.text = string.Empty;
                _noticeLbl.bottomAnchor.Set(0.0f, 0.0f);
                _noticeLbl.topAnchor.Set(0.0f, 0.0f);
                _noticeLbl.UpdateAnchors();
                _noticeLbl.height = 0;
            }
            else
            {
                var notice = wType == WindowType.GIFTBOX ? "giftbox.receive_result.notice" : "mission.receive_result.notice";
                _noticeLbl.text = Localize.Get(notice);
            }
        }

        private void SetOpenedGiftListLabel(ReadOnlyCollection<Network.GiftOpenedInfo> OpenedInfoList)
        {
            // Distance from the top to the list label, for example result anchor -20 and height
            // 30, notice anchor 0 and height 0, base image anchor 8: 20 + 30 + 0 + 0 + 8 + 12 =
            // 70. The base image anchor is added with its sign, not as an absolute value.
            var giftListMoveHeight = Mathf.Abs(_resultMessageLbl.topAnchor.absolute) + _resultMessageLbl.height
                + Mathf.Abs(_noticeLbl.topAnchor.absolute) + _noticeLbl.height + _openedBaseImg.topAnchor.absolute + 12;
            // Negated because the list sits below the origin, so a distance of 70 becomes y = -70.
            _openedGiftListLbl.transform.localPosition = new Vector3(_openedGiftListLbl.transform.localPosition.x, giftListMoveHeight * -1, 0);

            // The text is built before the height is computed, since building it sets the line
            // count that the next line uses.
            _openedGiftListLbl.text = _ConvertGiftTypeCountFormat(OpenedInfoList);

            // Example: 70 + 8 + font size 24 * 3 lines + 50 = 200. With no lines the container is
            // only the offsets plus 50.
            _container.height = giftListMoveHeight + _openedBaseImg.topAnchor.absolute + GiftListFontSize * _openedTextLineCount + 50;
        }

        private string _ConvertGiftTypeCountFormat(ReadOnlyCollection<Network.GiftOpenedInfo> OpenedInfoList)
        {
            // A new dictionary each call, so calling Initialize again does not add to the old
            // totals.
            _giftOpenedTypeDic = new Dictionary<GameEnum.GiftOpenedType, OpenedData>();

            foreach (var info in OpenedInfoList)
            {
                OpenedData openedData;

                // Every case works the same way: the first gift of a type creates an entry with
                // its quantity and text key, and later gifts of that type add to the stored count.
                // For example, CARD quantities 2 and 3 give one CARD line with 5.
                switch (info.type)
                {
                    case GameEnum.GiftOpenedType.CARD:
                        if (_giftOpenedTypeDic.TryGetValue(GameEnum.GiftOpenedType.CARD, out openedData))
                        {
                            // OpenedData is a class, so raising the count through the out variable
                            // changes the entry stored in the dictionary.
                            openedData.openedCount += info.quantity;
                        }
                        else
                        {
                            _giftOpenedTypeDic[GameEnum.GiftOpenedType.CARD] = new OpenedData(info.quantity, "giftbox.receive_result.card");
                        }
                        break;
                    case GameEnum.GiftOpenedType.GACHA_TICKET:
                        if (_giftOpenedTypeDic.TryGetValue(GameEnum.GiftOpenedType.GACHA_TICKET, out openedData))
                        {
                            openedData.openedCount += info.quantity;
                        }
                        else
                        {
                            _giftOpenedTypeDic[GameEnum.GiftOpenedType.GACHA_TICKET] = new OpenedData(info.quantity, "giftbox.receive_result.gacha_ticket");
                        }
                        break;
                    case GameEnum.GiftOpenedType.SUPPORT:
                        if (_giftOpenedTypeDic.TryGetValue(GameEnum.GiftOpenedType.SUPPORT, out openedData))
                        {
                            openedData.openedCount += info.quantity;
                        }
                        else
                        {
                            _giftOpenedTypeDic[GameEnum.GiftOpenedType.SUPPORT] = new OpenedData(info.quantity, "giftbox.receive_result.support");
                        }
                        break;
                    case GameEnum.GiftOpenedType.LUNA:
                        if (_giftOpenedTypeDic.TryGetValue(GameEnum.GiftOpenedType.LUNA, out openedData))
                        {
                            openedData.openedCount += info.quantity;
                        }
                        else
                        {
                            _giftOpenedTypeDic[GameEnum.GiftOpenedType.LUNA] = new OpenedData(info.quantity, "giftbox.receive_result.luna");
                        }
                        break;
                    case GameEnum.GiftOpenedType.ITEM:
                        if (_giftOpenedTypeDic.TryGetValue(GameEnum.GiftOpenedType.ITEM, out openedData))
                        {
                            openedData.openedCount += info.quantity;
                        }
                        else
                        {
                            _giftOpenedTypeDic[GameEnum.GiftOpenedType.ITEM] = new OpenedData(info.quantity, "giftbox.receive_result.item");
                        }
                        break;
                    case GameEnum.GiftOpenedType.QUARTZ:
                        if (_giftOpenedTypeDic.TryGetValue(GameEnum.GiftOpenedType.QUARTZ, out openedData))
                        {
                            openedData.openedCount += info.quantity;
                        }
                        else
                        {
                            _giftOpenedTypeDic[GameEnum.GiftOpenedType.QUARTZ] = new OpenedData(info.quantity, "giftbox.receive_result.quartz");
                        }
                        break;
                    case GameEnum.GiftOpenedType.ABILITY:
                        if (_giftOpenedTypeDic.TryGetValue(GameEnum.GiftOpenedType.ABILITY, out openedData))
                        {
                            openedData.openedCount += info.quantity;
                        }
                        else
                        {
                            _giftOpenedTypeDic[GameEnum.GiftOpenedType.ABILITY] = new OpenedData(info.quantity, "giftbox.receive_result.ability");
                        }
                        break;
                    case GameEnum.GiftOpenedType.EXCHANGE_MATERIAL:
                        if (_giftOpenedTypeDic.TryGetValue(GameEnum.GiftOpenedType.EXCHANGE_MATERIAL, out openedData))
                        {
                            openedData.openedCount += info.quantity;
                        }
                        else
                        {
                            _giftOpenedTypeDic[GameEnum.GiftOpenedType.EXCHANGE_MATERIAL] = new OpenedData(info.quantity, "giftbox.receive_result.exchange_material");
                        }
                        break;
                    case GameEnum.GiftOpenedType.DRESS:
                        if (_giftOpenedTypeDic.TryGetValue(GameEnum.GiftOpenedType.DRESS, out openedData))
                        {
                            openedData.openedCount += info.quantity;
                        }
                        else
                        {
                            _giftOpenedTypeDic[GameEnum.GiftOpenedType.DRESS] = new OpenedData(info.quantity, "giftbox.receive_result.dress");
                        }
                        break;
                    case GameEnum.GiftOpenedType.OTHER:
                        if (_giftOpenedTypeDic.TryGetValue(GameEnum.GiftOpenedType.OTHER, out openedData))
                        {
                            openedData.openedCount += info.quantity;
                        }
                        else
                        {
                            _giftOpenedTypeDic[GameEnum.GiftOpenedType.OTHER] = new OpenedData(info.quantity, "giftbox.receive_result.other");
                        }
                        break;
                    case GameEnum.GiftOpenedType.KEY_ITEM:
                        if (_giftOpenedTypeDic.TryGetValue(GameEnum.GiftOpenedType.KEY_ITEM, out openedData))
                        {
                            openedData.openedCount += info.quantity;
                        }
                        else
                        {
                            _giftOpenedTypeDic[GameEnum.GiftOpenedType.KEY_ITEM] = new OpenedData(info.quantity, "giftbox.receive_result.key_item");
                        }
                        break;
                    default:
                        // Unknown types are logged and skipped, so they add no line and no count.
                        Debug.LogError("not found GiftItemType : " + info.type);
                        break;
                }
            }

            StringBuilder sb = new StringBuilder();

            // Reset here so the count matches only the lines built now.
            _openedTextLineCount = 0;

            // The order of the lines follows the dictionary's enumeration order.
            foreach (var dic in _giftOpenedTypeDic)
            {
                // Each line is the localized format filled with the type's localized name and its
                // total count.
                sb.Append(Localize.Get("giftbox.receive_result.message_format", Localize.Get(dic.Value.localize), dic.Value.openedCount.ToString()));
                sb.Append(Environment.NewLine);
                _openedTextLineCount++;
            }

            // Removes the trailing newline characters so the last line has no empty line after it;
            // an empty gift list gives an empty string.
            return sb.ToString().TrimEnd(Environment.NewLine.ToCharArray());
        }

        /// <summary>
        /// A reference type on purpose, so counts can be raised in place after TryGetValue.
        /// </summary>
        private class OpenedData
        {
            public int openedCount;
            public string localize;

            public OpenedData(int openedCount, string localize)
            {
                this.openedCount = openedCount;
                this.localize = localize;
            }
        }
    }
}
