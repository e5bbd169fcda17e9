namespace Lantevan.Transport
{
    /// <summary>
    /// Where the ad list is fetched from; by default the list URL set on the scene's
    /// FTTransportManager.
    /// </summary>
    public class BannerAdRemote
    {
        public string url;

        public BannerAdRemote()
        {
            url = FTTransportManager.instance.bannerAdUrl;
        }
    }
}
