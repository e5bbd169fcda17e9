using System.Collections;
using UnityEngine;

namespace Lantevan.Transport
{
    /// <summary>
    /// Fetches the ad list with WWW on the owner's coroutines. After the returned coroutine ends,
    /// ad holds the parsed list, or null when the fetch or the parse failed.
    /// </summary>
    public class AdsTransport
    {
        private MonoBehaviour _owner;
        private AdsPackage _ad;

        public AdsTransport(MonoBehaviour owner)
        {
            _owner = owner;
        }

        public AdsPackage ad
        {
            get
            {
                return _ad;
            }
        }

        public Coroutine StartGetGameBannerAds(BannerAdRemote remote)
        {
            return _owner.StartCoroutine(GetGameBannerAds(remote));
        }

        IEnumerator GetGameBannerAds(BannerAdRemote remote)
        {
            _ad = null;
            WWW www = new WWW(remote.url);
            yield return www;
            if (www.error != null)
            {
                Debug.LogError(www.error);
                yield break;
            }
            try
            {
                _ad = LitJson.JsonMapper.ToObject<AdsPackage>(www.text);
            }
            catch (System.Exception e)
            {
                Debug.LogError("bad ad list: " + e.Message);
            }
        }
    }
}
