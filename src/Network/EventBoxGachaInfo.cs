/*
 * Holds a box gacha group with its exchange material cost and stock, and works out whether the
 * stock allows a draw and how many.
 */
namespace Network
{
	using Dalnomex.Api;

	public class EventBoxGachaInfo
	{
		public EventBoxGachaInfo(EventGetBoxGachaResponseData dto)
		{
			if (dto == null)
			{
				return;
			}

			this.boxGachaGroupId = dto.box_gacha_group_id;

			var dtoMaterial = dto.material;
			if (dtoMaterial != null)
			{
				this.exchangeMaterialId = dtoMaterial.exchange_material_id;
				this.quantity           = dtoMaterial.quantity;
				this.possessionCount    = dtoMaterial.possession_count;
			}
		}

		public string boxGachaGroupId   { get; private set; }
		public string exchangeMaterialId { get; private set; }
		public int quantity             { get; private set; }
		public int possessionCount      { get; private set; }

		public bool isPossibleGacha
		{
			get { return possessionCount >= this.quantity; }
		}

		public int GachaCount
		{
			get
			{
				// A quantity of 0 returns the stock itself instead of dividing by zero; otherwise
				// the division floors, so 7 owned at 3 each gives 2.
				if (0 == this.quantity)
				{
					return this.possessionCount;
				}

				return this.possessionCount / this.quantity;
			}
		}
	}
}
