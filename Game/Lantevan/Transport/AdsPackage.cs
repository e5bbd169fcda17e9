using System.Collections.Generic;

namespace Lantevan.Transport
{
    /// <summary>
    /// The ad list as the server sends it: { "ads": [ { "packageName": ..., ... }, ... ] }.
    /// </summary>
    public class AdsPackage
    {
        public List<GameAdBanner> ads;
    }
}
