/*
 * Supplies the store settings used when starting Android purchases: ApiKey returns the paid Google
 * Play key whatever the playMarket and paid flags say, and AndroidStore returns the Google store
 * identifier.
 */
using OnePF;

public static class AndroidSetup
{
    public const string playMarketApiKeyFree = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    public const string playMarketApiKeyPaid = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    public const string amazonApi = "YOUR_AMAZON_API_KEY";

    public const bool playMarket = true;
    public const bool paid = true;


    public static string ApiKey
    {
        get { return playMarketApiKeyPaid; }
    }


    public static string AndroidStore
    {

        get
        {
            return OpenIAB_Android.STORE_GOOGLE;
        }

    }

}
