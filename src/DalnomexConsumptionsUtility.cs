/*
 * Checks whether the current user holds enough of everything a ConsumptionDto would spend,
 * returning false at the first shortfall and true for a null DTO. Items, paid quartz, points and
 * quartz are each compared against live user data from DalnomexDataManager.
 */
using UnityEngine;
using Dalnomex.Api;
using Network;

public static class DalnomexConsumptionsUtility {

	//=============================================
	// ConsumptionDtoにチェック
	//=============================================
	public static bool CheckCondition ( this ConsumptionDto con )
	{
		if (con == null)
			return true;
		
		// アイテムチェック
		if (con.exchange_material != null) {
		}

		// 素材
		if (con.item != null) {
			foreach (ConsumptionItemResponseData data in con.item) {
				// Zero-quantity entries are skipped, so an unowned item with quantity 0 does not
				// fail.
				if (data.quantity == 0)
					continue;
				UserItemInfo item = DalnomexDataManager.GetUser().GetUserItem(data.item_id);
				// A missing item fails the same way as an insufficient one.
				if (item == null || item.quantity < data.quantity) {
					return false;
				}
			}
		}

		// 課金クォーツ必要数
		if (con.paid_quartz != null) {
			foreach (ConsumptionPaidQuartzResponseData data in con.paid_quartz) {
				if (DalnomexDataManager.GetUser().quartzInfo.paid < data.quantity){
					return false;
				}
			}
		}

		// ポイント
		if (con.point != null) {
			foreach (ConsumptionPointResponseData data in con.point) {
				bool isOK = true;
				// Only BP, LUNA, RANK (the user's level) and STAMINA are compared; other types
				// leave isOK true and pass.
				switch (data.type) {
					case GameEnum.PointType.BP:
						isOK = DalnomexDataManager.GetUser().bpCount >= data.quantity;
						break;
					case GameEnum.PointType.LUNA:
						isOK = DalnomexDataManager.GetUser().luna >= data.quantity;
						break;
					case GameEnum.PointType.RANK:
						isOK = DalnomexDataManager.GetUser().level >= data.quantity;
						break;
					case GameEnum.PointType.STAMINA:
						isOK = DalnomexDataManager.GetUser().lifeCount >= data.quantity;
						break;
				}

				if (!isOK) {
					return false;
				}
			}
		}

		// クォーツ
		if (con.quartz != null) {
			foreach (ConsumptionQuartzResponseData data in con.quartz) {
				// 所持数が足りないならfalse
				if (DalnomexDataManager.GetUser().quartzInfo.earned < data.earned) {
					return false;
				}
				if (DalnomexDataManager.GetUser().quartzInfo.paid < data.paid){
					return false;
				}
				// Besides checking each bucket on its own, the total must cover the sum. Example:
				// data earned 40 and paid 10 requires all to be at least 50.
				if (DalnomexDataManager.GetUser().quartzInfo.all < data.earned + data.paid){
					return false;
				}
			}
		}

		if (con.set != null) {
		}

		return true;
	}
}
