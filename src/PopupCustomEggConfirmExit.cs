/*
 * Popup window that adds no behaviour of its own to PopupScreenWindow.
 */
using UnityEngine;
using Zenject;

public class PopupCustomEggConfirmExit : PopupScreenWindow 
{

}
