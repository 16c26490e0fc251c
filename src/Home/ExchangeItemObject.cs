/*
 * Fills one exchange-item row from an ExchangeItemObjectDto. Setup builds a thumbnail for the
 * reward and shows the name, the deadline or an unlimited text, and the owned count before and
 * after the exchange. It then hands the stock text to SetStockInfo. ExchangeItemObjectDto carries
 * the row's values, and UpdateStock replaces only its three stock numbers, so Setup has to run
 * again before the labels change.
 */
using System;
using TalsaRa;
using UnityEngine;
using Dalnomex.Api;

namespace Home
{
    public class ExchangeItemObject : MonoBehaviourExtend {
        private const int ICON_DEPTH = 10;
        private const int ICON_SIZE = 106;
        
        [SerializeField] private GameObject _icon;
        [SerializeField] private UILabel _nameLabel;
        [SerializeField] private UILabel _limitLabel;
        [SerializeField] private UILabel _stockLabel;
        [SerializeField] private UILabel _stockTitleLabel;
        [SerializeField] private UILabel _stockHeadLabel;
        [SerializeField] private UILabel _possessBeforeLabel;
        [SerializeField] private UILabel _possessAfterLabel;

        private DalnomexThumbnailController _iconController;
        
        /// <summary>
        /// Chosen on each SetStockInfo call for limited items and read only later in that same
        /// call.
        /// </summary>
        private ExchangeLimitType _limitType;
        
        public void Setup(ExchangeItemObjectDto dto) {
            // A new thumbnail controller is created on every Setup call rather than reused.
            _iconController = DalnomexThumbnailController.Create(_icon, ICON_SIZE);
            _iconController.UpdateReward(dto.reward);
            _iconController.SetDepth(ICON_DEPTH);
            _nameLabel.text = dto.name;
            // limit is a ulong, so "not above zero" means exactly zero, which is also the
            // constructor's default.
            if (dto.limit > 0) { //０以下の場合は無制限期間
                DateTime limitDateTime = TimeUtility.ConvertUnixToJST(dto.limit);
                _limitLabel.text = limitDateTime.ToString(Localize.Get("exchange.time.format"));
            }
            else {
                _limitLabel.text = Localize.Get("exchange.no_limit");
            }
            
            _possessBeforeLabel.text = dto.possess.ToString();
            // Shows the count after receiving: possess 3 and amount 2 show 3 and 5.
            _possessAfterLabel.text = (dto.possess + dto.amount).ToString();
            SetStockInfo(dto);
        }

        //在庫数に関する情報を表示
        private void SetStockInfo(ExchangeItemObjectDto dto) {
            // A negative value means "no limit" in all three stock fields; the row counts as a
            // plain item only when both the monthly and the daily limits are negative.
            if (dto.monthlyStock < 0 && dto.dailyStock < 0) {
                //通常商品
                _stockTitleLabel.text = Localize.Get("exchange.label.stock");
                if (dto.stock < 0) {
                    //在庫無限の場合は無限に置き換え
                    _stockHeadLabel.text = Localize.Get("exchange.infinit");
                    // Every branch sets its own left anchor offset for the head label, so an
                    // offset from an earlier Setup never carries over.
                    _stockHeadLabel.leftAnchor.absolute = 52;
                    _stockLabel.text = string.Empty;
                }
                else {
                    _stockHeadLabel.text = string.Empty;
                    _stockHeadLabel.leftAnchor.absolute = 40;
                    _stockLabel.text = dto.stock.ToString();
                }
            }
            else {
                //日、月の制限付き商品
                _stockTitleLabel.text = Localize.Get("exchange.label.stock.has_limit");
                _stockHeadLabel.leftAnchor.absolute = 50;
                // A daily limit wins whenever it is set; the monthly one is shown only when the
                // daily value is negative.
                if (dto.dailyStock >= 0) {
                    _limitType = ExchangeLimitType.DAILY;
                }
                else {
                    _limitType = ExchangeLimitType.MONTHLY;
                }
                switch (_limitType) {
                case ExchangeLimitType.DAILY:
                    _stockHeadLabel.text = Localize.Get("exchange.label.stock.today");
                    // When both limits exist, the daily figure is capped by the monthly one: daily
                    // 5 and monthly 3 show 3, while daily 5 with monthly -1 shows 5.
                    _stockLabel.text = (dto.monthlyStock < 0 ? dto.dailyStock : Mathf.Min(dto.dailyStock, dto.monthlyStock)).ToString();
                    break;
                case ExchangeLimitType.MONTHLY:
                    _stockHeadLabel.text = Localize.Get("exchange.label.stock.month");
                    _stockLabel.text = dto.monthlyStock.ToString();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Value holder whose properties change only through the constructor and UpdateStock; count is
    /// stored but ExchangeItemObject never reads it.
    /// </summary>
    public class ExchangeItemObjectDto {
        public RewardDto reward { get; private set; }
        public string name { get; private set; }
        public int stock { get; private set; }
        public int monthlyStock { get; private set; }
        public int dailyStock { get; private set; }
        public int amount { get; private set; }
        public int possess { get; private set; }
        public ulong limit { get; private set; }
        public int count { get; private set; }

        public ExchangeItemObjectDto(RewardDto reward, string name, int stock, int monthlyStock, int dailyStock, int amount, int possess, int count, ulong limit = 0) {
            this.reward = reward;
            this.name = name;
            this.stock = stock;
            this.monthlyStock = monthlyStock;
            this.dailyStock = dailyStock;
            this.amount = amount;
            this.possess = possess;
            this.count = count;
            this.limit = limit;
        }

        /// <summary>
        /// allStock goes to stock; reward, name, amount, possess, count and limit keep their
        /// values.
        /// </summary>
        public void UpdateStock(int allStock, int monthlyStock, int dailyStock) {
            stock = allStock;
            this.monthlyStock = monthlyStock;
            this.dailyStock = dailyStock;
        }
    }
}
