// Stand-in for the ad service, reached by both names the game uses: LANNEVEX.Advertising and SCGCL.Advertising are one
// object. It offers videos and interstitials while ads are enabled, but no video or ad is ever loaded, so nothing is shown
// and NotifyAdvertisingVideoComplete is never raised.
namespace LANNEVEX
{
    public class Advertising
    {
        public enum Feature
        {
            Videos,
            HasVideoReady,
            Interstitial,
        }

        // Turf event: a video was watched to the end
        public class NotifyAdvertisingVideoComplete
        {
        }

        public static bool isEnabled = true;

        public static Advertising Instance
        {
            get { return SCGCL.Advertising.Instance; }
        }

        protected Advertising()
        {
        }

        public bool CanSupportFeature(Feature f)
        {
            if (!isEnabled)
                return false;
            return f != Feature.HasVideoReady;
        }

        public void HideAds()
        {
        }

        public void ShowInterstitialAd()
        {
        }

        public void OpenVideo(bool b)
        {
        }
    }
}

namespace SCGCL
{
    public class Advertising : LANNEVEX.Advertising
    {
        private static Advertising instance = new Advertising();

        public static new Advertising Instance
        {
            get { return instance; }
        }
    }
}
