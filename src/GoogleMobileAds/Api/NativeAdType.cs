/*
 * Native ad types; CustomTemplate is the only member and has the value 0.
 */
namespace GoogleMobileAds.Api
{
	public enum NativeAdType
	{
		CustomTemplate
	}
}
