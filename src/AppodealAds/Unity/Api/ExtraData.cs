/*
 * Holds a shared key string, appsflyer_id, as a public static field.
 */
namespace AppodealAds.Unity.Api
{
    public class ExtraData
    {
        public static string APPSFLYER_ID = "appsflyer_id";
    }
}
