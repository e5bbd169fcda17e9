using UnityEngine;

namespace Lantevan.Transport
{
    /// <summary>
    /// Holds the ad list URL set in the scene and the transport that fetches on this object.
    /// </summary>
    [AddComponentMenu("BannerAd/FTTransportManager")]
    public class FTTransportManager : SingletonMonoBehaviour<FTTransportManager>
    {
        public string bannerAdUrl;

        private AdsTransport _transport;

        /// <summary>
        /// Made on first use, so it is there whichever Awake runs first.
        /// </summary>
        public AdsTransport transport
        {
            get
            {
                if (_transport == null)
                {
                    _transport = new AdsTransport(this);
                }
                return _transport;
            }
        }
    }
}
