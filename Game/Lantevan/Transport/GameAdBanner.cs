namespace Lantevan.Transport
{
    /// <summary>
    /// One promoted game in the server's list. The S link is the portrait featured image and the
    /// H link the landscape one; an empty bannerLink means the ad is shown by its icon.
    /// </summary>
    public class GameAdBanner
    {
        public string packageName;
        public string gameName;
        public string desc;
        public string marketLink;
        public string httpLink;
        public string iconLink;
        public string bannerLink;
        public string featureSLink;
        public string featureHLink;
    }
}
