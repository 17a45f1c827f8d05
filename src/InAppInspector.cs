/*
 * On the first start without the stored flag, sets the flag and shows a congratulation popup if
 * any product is purchased.
 */
using Store;
using UnityEngine;
using Zenject;

public class InAppInspector : MonoBehaviour
{
	[Inject] InAppDictionary _inAppDictionary;
	[Inject] PopupManager _popupManager;

	void Start()
	{
		if(PlayerPrefs.GetInt("IsNOTFirstExecAfterUpdate") == 0)
		{
			PlayerPrefs.SetInt("IsNOTFirstExecAfterUpdate", 1);
			
			if(_inAppDictionary.IsAnyPurchased())
				_popupManager.ShowPopup(PopupId.PurchaseCongratulation);
		}
	} 
}
