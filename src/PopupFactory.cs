/*
 * Creates popup screens from a config list. The constructor loads the popup entries, Initialize
 * registers the factory with PopupManager, GetPopupData finds an entry by id, and Create
 * instantiates its prefab with injection under the manager.
 */
using System.Collections.Generic;
using System.Linq;
using Zenject;
using UnityEngine;

public class PopupFactory : IInitializable
{
    [Inject] protected readonly DiContainer _diContainer;
    [Inject] protected readonly PopupManager _popupManager;

    protected List<PopupData> _data = new List<PopupData>();

    public PopupFactory()
    {
        // The load does not touch the injected fields, which Zenject sets only after construction.
        _data = FileManager.LoadConfigFromResources<List<PopupData>>("PopupsConfig", true);
    }
    
    public void Initialize()
    {
        _popupManager.RegisterFactory(this);
    }

    public PopupData GetPopupData(PopupId popupId)
    {
        PopupData data = _data.FirstOrDefault(a => a.PopupId == popupId);

        // A missing id logs a warning and returns null.
        if (data == null) Debug.LogWarningFormat("Popup with id: {0} not found in dictionary", popupId.ToString());

        return data;
    }

    public virtual AbstractPopupScreen Create(PopupData popupData, params object[] args)
    {
        // args are passed to the container as extra injectable values for the new popup.
        AbstractPopupScreen popupScreen = _diContainer.InstantiatePrefabResourceForComponent<AbstractPopupScreen>(popupData.ResourcesPath, _popupManager.transform, args);
        
        if(popupScreen == null) Debug.LogWarningFormat("Popup with id: {0} AbstractPopupScreen component not found with path: {1}", popupData.PopupId.ToString(), popupData.ResourcesPath);
        
        return popupScreen;
    }
}
