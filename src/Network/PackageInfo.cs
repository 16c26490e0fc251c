/*
 * Exposes the package_data array of a wrapped IAP info response as a read-only property.
 */
namespace Network
{
	public class PackageInfo
	{
		private Dalnomex.Api.IAPInfoDataResponseDto data { get; set; }

		public Dalnomex.Api.IAPInfoPackageResponseData[] package_data
		{
			get { return this.data.package_data; }
		}
	}
}
