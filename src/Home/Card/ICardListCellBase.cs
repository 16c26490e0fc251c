using UnityEngine;

namespace Home.Card
{
    /// <summary>
    /// 基底カードSRC用インターフェース
    /// </summary>
    public interface ICardListCellBase
    {
        /// <summary>
        /// カードが乗っかっているWidget
        /// </summary>
        UIWidget cardContainer { get; }
    }
}
