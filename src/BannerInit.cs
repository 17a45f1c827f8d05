/*
 * Shows a bottom banner ad at start unless any in-app item has been purchased.
 */
using Advertisment;
using Advertisment.Additional;
using Store;
using UnityEngine;
using Zenject;

public class BannerInit : MonoBehaviour
{
    [Inject]
    private AdvertismentBannerController _bannerController;

    [Inject]
    private InAppDictionary _inAppDictionary;

    /// <summary>
    /// The dictionary is checked once in Start, so a purchase made later does not remove the
    /// banner.
    /// </summary>
    private void Start()
    {
        if (!_inAppDictionary.IsAnyPurchased())
        {
            _bannerController.Init(AdType.Banner_bottom);
        }
    }
}
