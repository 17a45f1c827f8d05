/*
 * Hides its game object once all content is unlocked, and checks on every enable so an unlock that
 * happened earlier also hides it.
 */
using UnityEngine;
using Zenject;

public class FreeVersionElement : MonoBehaviour
{
    [Inject] private IContentService _contentService;

    #region Reactions

    private void CheckFullVersion()
    {
        if (_contentService.IsUnlockAll)
            gameObject.SetActive(false);
    }

    #endregion

    #region MonoBehaviour

    private void OnEnable()
    {
        _contentService.OnUnlockAll += CheckFullVersion;
        CheckFullVersion();
    }

    private void OnDisable()
    {
        // Hiding the object triggers this, so a hidden element stops listening.
        _contentService.OnUnlockAll -= CheckFullVersion;
    }

    #endregion
}
