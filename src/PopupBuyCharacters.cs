/*
 * Shows a purchase popup for one character and starts the shop level with that character when an
 * in-app purchase succeeds. Zenject calls Init with the character, the shelf category and the
 * character controller on scene, and Init shows the one portrait matching the character. While the
 * popup is enabled it listens to the in-app controller. A success sets the purchase flag, writes
 * the character and category into GameSettings, loads the Shop level and closes the popup. If the
 * popup hides without a purchase, the character on scene is told to decline the buy.
 */
using UnityEngine;
using Zenject;
using Store;
using System;
using System.Collections.Generic;
using Shopping.Categories;

public class PopupBuyCharacters : PopupScreenWindow 
{
    [Inject]
    private InAppController _inappController;
    [Inject]
    private LevelChanger _levelChanger;
    [Inject]
    private PopupManager _popupManager;

    [SerializeField]
    private Transform _charKorzik;
    [SerializeField]
    private Transform _charKaramelka;
    [SerializeField]
    private Transform _charKompot;

    private CategoryIDs _category;
    private CharacterID _character;
    private Shopping.Character.GameplayCharacterController _characterOnScene;

    /// <summary>
    /// Set only by the purchase handler; OnHide reads it to decide whether the character on scene
    /// declines.
    /// </summary>
    private bool _purchaseSuccess;


    [SerializeField]
    private string showSound = "s_popupShow1";
    [SerializeField]
    private List<string> voiceLines = new List<string> { "v_d_buyFullVersion1", "v_d_buyFullVersion2" };

    [Inject]
    private void Init(CharacterID character, CategoryIDs category, Shopping.Character.GameplayCharacterController characterOnScene)
    {
        _category = category;
        _character = character;
        _characterOnScene = characterOnScene;

        // Only Kompot, Korzik and Karamelka switch the portraits; any other ID leaves all three as
        // they were set in the scene.
        if (character == CharacterID.Kompot)
        {
            _charKompot.gameObject.SetActive(true);
            _charKorzik.gameObject.SetActive(false);
            _charKaramelka.gameObject.SetActive(false);
        }

        if (character == CharacterID.Korzik)
        {
            _charKompot.gameObject.SetActive(false);
            _charKorzik.gameObject.SetActive(true);
            _charKaramelka.gameObject.SetActive(false);
        }

        if (character == CharacterID.Karamelka)
        {
            _charKompot.gameObject.SetActive(false);
            _charKorzik.gameObject.SetActive(false);
            _charKaramelka.gameObject.SetActive(true);
        }
    }

    protected override void OnShow(Action callback)
    {
        _soundManager.PlaySfx(showSound);
        // Picks one voice line at random from the serialized list each time the popup shows.
        _soundManager.PlayVoice(voiceLines.GetRandomItem());
        base.OnShow(callback);
    }

    private void OnPurchaseSuccess(InAppProduct inappProduct)
    {
        // The flag is set first so that the hide started by ClosePopup below skips DeclineBuy.
        _purchaseSuccess = true;

        PlayForCharacter();

        _popupManager.ClosePopup();
    }

    private void PlayForCharacter()
    {
        _soundManager.PlaySfx("s_rightInteract1");

        // GameSettings carries the chosen character and category across the level load;
        // ShoppingInstaller reads GameSettings.Character in the loaded scene.
        GameSettings.Character = _character;
        GameSettings.StartShelfCategory = _category;

        _levelChanger.StartLoadLevel(LevelId.Shop, true);
    }

    protected override void OnHide(Action callback)
    {
        // The given callback runs before DeclineBuy, and both run only after the base hide
        // finishes.
        base.OnHide(() =>
        {
            if (callback != null)
            {
                callback();
            }

            if (!_purchaseSuccess)
            {
                _characterOnScene.DeclineBuy();
            }
        });
    }

    private void OnEnable()
    {
        // Subscribed only while enabled and removed in OnDisable, so a disabled popup does not
        // react to purchases.
        _inappController.OnPurchaseSuccesses += OnPurchaseSuccess;
    }

    private void OnDisable()
    {
        _inappController.OnPurchaseSuccesses -= OnPurchaseSuccess;
    }
}
