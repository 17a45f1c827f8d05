/*
 * JSON record of a popup's id and the resource path of its prefab.
 */
using Newtonsoft.Json;

public sealed class PopupData
{
    [JsonProperty]
    public PopupId PopupId { get; private set; }
        
    [JsonProperty]
    public string ResourcesPath { get; private set; }
}
