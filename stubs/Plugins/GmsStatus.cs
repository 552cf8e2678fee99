// Stand-in for Google Play services' Com.Google.Android.Gms.Common.Api.Status.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}
}
