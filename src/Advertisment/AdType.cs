/*
 * Labels advertisement kinds by fixed integers, with banners at 0 and 1.
 */
namespace Advertisment
{
    public enum AdType
    {
        Banner_bottom = 0,
        Banner_top = 1,
        Rewarded = 2,
        Nonskipable = 3,
        Skipable = 4,
        Interstitial = 5
    }
}
