/*
 * Waits to the end of the first frame so the header's renderedHeight has been measured. Then it
 * moves this object to the header's position, lowered by that height and raised by _offset.
 */
namespace ValtaRix.Modules.Popup.Popups.Settings
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using DG.Tweening;
    using TMPro;

    public class PopupSettingsHardCode : MonoBehaviour
    {
        [SerializeField] private TextMeshPro _header;
        [SerializeField] private float _offset;
        IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            transform.position = _header.transform.position - Vector3.up * _header.renderedHeight + Vector3.up * _offset;
        }
    }
}
