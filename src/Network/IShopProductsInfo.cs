/*
 * A shop's product list, plus lookup of a single product by its product id.
 */
using System.Collections.ObjectModel;

namespace Network
{
    /// <summary>
    /// ショップ情報
    /// </summary>
    public interface IShopProductsInfo
    {
        ReadOnlyCollection<ShopProductInfo> GetProductsList();
        IShopProductInfo GetProduct(string productId);
    }
}
