/*
 * Carries data into the gacha display: either an existing helper to reuse, or a gacha id or item
 * id for _LoadUserGachaInfo to select after a fresh fetch.
 */
using UnityEngine;
using TalsaRa;

namespace Home.Gacha
{
	public class GachaDisplayParameter  : IDisplayChangeParameter
    {
		public GachaDisplayParameter()
		{
		}

		public GachaDisplayParameter(GachaDataHelper gachaData)
		{
            GachaDataHelper = gachaData;
		}

        public GachaDataHelper GachaDataHelper{ get; set; }
        public string SelectedGachaId{ get; set; }
        public string ItemId{ get; set; }
	}
}
