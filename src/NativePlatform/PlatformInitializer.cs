/*
 * Wraps each platform request in its own connection class, whose Execute coroutine yields one
 * inherited coroutine from AbstractPlatformConnection and hands it the caller's Onfinished
 * callback to report success. Callers supply request data through constructors. Classes that
 * receive data back expose it as a property that is set before the callback fires. Two classes are
 * marked obsolete and kept inside Deprecated regions.
 */
using CAB.DTO;
using Network;
using System;
using System.Collections;

namespace NativePlatform
{
    /// <summary>
    ///  初期化関係
    /// </summary>
    public class SetupConnection : AbstractPlatformConnection
    {
        /// <summary>
        /// Passed unchanged to SetupUser when Execute runs; it defaults to false.
        /// </summary>
        private bool _force;
        public SetupConnection(bool force = false) : base()
        {
            _force = force;
        }
        public override IEnumerator Execute(System.Action<bool> Onfinished)
        {
            yield return SetupUser(Onfinished, _force);

        }
    }
    #region Deprecated
    /// <summary>
    ///  購入してから非同期でマイページポストをおこなう版。登録直後はそのユーザー情報を残す仕様がいまのところないので、
    ///  リカバリ対応に難がある。
    /// </summary>
    [Obsolete("非同期用。同期リカバリに問題がない限り未使用")]
    public class AfterLoginPostConnection : AbstractPlatformConnection
    {
        public AfterLoginPostConnection() : base() { }

        public override IEnumerator Execute(System.Action<bool> Onfinished)
        {
            yield return AfterLoginPost(Onfinished);
        }
    }
    #endregion

    /// <summary>
    ///  id認証通信
    /// </summary>
    public class PreLoginConnection : AbstractPlatformConnection
    {
        public PreLoginConnection() : base() { }

        public override IEnumerator Execute(System.Action<bool> Onfinished)
        {
            yield return PreLogin(Onfinished);
        }
    }

    /// <summary>
    ///  プロダクト一覧通信
    /// </summary>
    public class GetProductListConnection : AbstractPlatformConnection
    {
        public IShopProductsInfo ShopProductsInfo { get; private set; }
        public GetProductListConnection() : base() { }

        public override IEnumerator Execute(System.Action<bool> Onfinished)
        {
            // The received product info is stored before Onfinished is called, so a caller can
            // already read ShopProductsInfo inside its own callback.
            yield return GetProductList((success, infos) => {

                ShopProductsInfo = infos;
                Onfinished(success);

            });
        }
    }

    /// <summary>
    ///  プロダクト購入通信
    /// </summary>
    public class PurchaseConnection : AbstractPlatformConnection
    {
        private string _productId;
        private string _description;
        private int price;
        /// <summary>
        /// Copies the arguments, including chargeBonusId, into the inherited _PurchaseProduct;
        /// Execute passes Purchase only the callback, so these values are put in place beforehand.
        /// </summary>
        public PurchaseConnection(string productId,string chargeBonusId, string description, int price) : base()
        {
            _PurchaseProduct = new PurchaseProduct();
            _PurchaseProduct.productId = productId;
            _PurchaseProduct.description = description;
            _PurchaseProduct.price = price;
			_PurchaseProduct.chargeBonusId = chargeBonusId;
        }

        public override IEnumerator Execute(System.Action<bool> Onfinished)
        {
            yield return Purchase(Onfinished);
        }
    }

    /// <summary>
    ///  リカバリー（ストア購入ごまかし通信）
    /// </summary>
    public class RecoveryConnection : AbstractPlatformConnection
    {
        /// <summary>
        /// Builds a zero-priced product described as recovery from the purchase's productId, then
        /// calls _MergePurchaseProduct with the whole purchase after those defaults are set.
        /// </summary>
        public RecoveryConnection(Purchase purchase) : base()
        {
            _PurchaseProduct = new PurchaseProduct();
            _PurchaseProduct.productId = purchase.productId;
            _PurchaseProduct.description = "recovery";
            _PurchaseProduct.price = 0;
            _MergePurchaseProduct(purchase);
        }

        public override IEnumerator Execute(System.Action<bool> Onfinished)
        {
            yield return Recovery(Onfinished);
        }
    }
	#region Deprecated
    /// <summary>
    ///  リカバリー（非同期ポストのみ）テスト用
    /// </summary>
    [Obsolete("非同期用。同期リカバリに問題がない限り未使用")]
    public class RecoveryPurchaseAsync : AbstractPlatformConnection
    {
        private Purchase _dto;
        public RecoveryPurchaseAsync(Purchase dto) : base()
        {
            _dto = dto;
        }

        /// <summary>
        /// Completion is reported as true whenever PurchaseChargeOnServerside finishes, because no
        /// result is read from it; a null Onfinished is skipped.
        /// </summary>
        public override IEnumerator Execute(System.Action<bool> Onfinished)
        {
            yield return PurchaseChargeOnServerside(_dto);

            if(Onfinished != null)
                Onfinished( true);
        }
    }
	#endregion
    /// <summary>
    /// ショップ情報設定
    /// </summary>
    public class SetupShopConnection : AbstractPlatformConnection
    {
        public SetupShopConnection() : base() { }

        public override IEnumerator Execute(System.Action<bool> Onfinished)
        {
            yield return SetupShop(Onfinished);
        }
    }

    /// <summary>
    ///  引っ越しトークン作成通信
    /// </summary>
    public class CreateMigrationTokenConnection : AbstractPlatformConnection
    {
        public IMigrationInfo MigrationInfo { get; private set; }
        public CreateMigrationTokenConnection() : base() { }

        public override IEnumerator Execute(System.Action<bool> Onfinished)
        {
            // The lambda parameter shadows the property of the same name, so this. is needed to
            // store the token info, which is assigned before Onfinished fires.
            yield return CreateMigrationToken((success, MigrationInfo) => {

                this.MigrationInfo = MigrationInfo;
                Onfinished(success);

            });
        }
    }

    /// <summary>
    ///  引っ越し用キーチェック通信
    /// </summary>
    public class CheckMigrationKeyConnection : AbstractPlatformConnection
    {

        public CheckMigrationKeyConnection() : base() { }

        public override IEnumerator Execute(System.Action<bool> Onfinished)
        {
            // No key is passed in here; CheckMigrationKey receives only the completion callback.
            yield return CheckMigrationKey(Onfinished);
        }
    }
}
