using UnityEngine;
using Stores;
using Zenject;

/// <summary>
/// Adds nothing to the base window.
/// </summary>
public class PopupCustomEggConfirmSave : PopupScreenWindow 
{
  
}
