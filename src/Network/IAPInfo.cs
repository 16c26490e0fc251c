/*
 * Holds a purchase info response and turns each of its package entries into an
 * IAPInfoPackagaDataInfo wrapper that reads its fields from the stored entry. The list is built
 * once in the constructor and handed out only as a read-only view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Network
{
	public class IAPInfo
	{
		private Dalnomex.Api.IAPInfoDataResponseDto dto;

		public IAPInfo(Dalnomex.Api.IAPInfoDataResponseDto dto)
		{
			this.dto = dto;

            // A null package_data array gives an empty list, so IAPInfoList is never null.
            if (dto.package_data != null)
            {
                _iapInfoList = new List<IAPInfoPackagaDataInfo>(dto.package_data.Length);
                foreach (Dalnomex.Api.IAPInfoPackageResponseData item in dto.package_data)
                {
                    _iapInfoList.Add(new IAPInfoPackagaDataInfo(item));
                }
            }
            else
            {
                _iapInfoList = new List<IAPInfoPackagaDataInfo>(0);
            }
        }
        List<IAPInfoPackagaDataInfo> _iapInfoList;

        public class IAPInfoPackagaDataInfo
        {
            Dalnomex.Api.IAPInfoPackageResponseData _dto;
            public IAPInfoPackagaDataInfo(Dalnomex.Api.IAPInfoPackageResponseData dto)
            {
                _dto = dto;
            }

            public string set_id { get { return _dto.set_id; } }
            public string name { get { return _dto.name; } }
            public string pickup { get { return _dto.pickup; } }
            public string item_name { get { return _dto.item_name; } }
            public Dalnomex.Api.RewardDto[] rewards { get { return _dto.rewards; } }

        }
		/// <summary>
		/// 複数のセットを受取るときは一つにまとめて受け取る
		/// </summary>
		public ReadOnlyCollection<IAPInfoPackagaDataInfo> IAPInfoList
		{
			// Returns a new read-only view over the same list on each read, so callers cannot
			// change the stored entries.
			get { return _iapInfoList.AsReadOnly (); }
		}

	}
}
