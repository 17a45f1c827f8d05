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
        // The aspect ratio is truncated to an int. Ratios below 4.0 use size1; anything 4.0 or
        // above uses size2. Only one layout is turned on, and the save button points at its
        // controller.
        if ((int)DeviceInfo.DeviceAspectRatio <= 3)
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
