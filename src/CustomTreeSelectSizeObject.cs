using UnityEngine;

public class CustomTreeSelectSizeObject : MonoBehaviour
{
    [SerializeField]
    private GameObject size1;
    [SerializeField]
    private GameObject size2;

    [SerializeField]
    private CustomTreeSaveButton button;
    
    
    
    private void Awake()
    {
        // Screens up to 16:10 use size1; wider ones (16:9, 2:1) use size2. Only one layout is
        // turned on, and the save button points at its controller.
        if (DeviceInfo.DeviceAspectRatio <= DeviceAspectRatio.ratio_16x10)
        {
            size1.SetActive(true);
            button.currentController = size1.GetComponent<CustomTreeController>();
        }
        else
        {
            size2.SetActive(true);
            button.currentController = size2.GetComponent<CustomTreeController>();
        }
    }
}
