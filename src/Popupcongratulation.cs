/*
 * Popup window that adds no behaviour of its own to PopupScreenWindow.
 */
using UnityEngine;

public class Popupcongratulation : PopupScreenWindow 
{
  
}
