/*
 * Id and description read from the JSON keys "Id" and "Description"; the getters are ignored, so
 * serialization writes only those keys.
 */
using Newtonsoft.Json;

[System.Serializable]
public class DataBind
{
    [JsonProperty("Id")] private int _id;
    [JsonProperty("Description")] private string _description;
    
    [JsonIgnore]
    public int Id
    {
        get { return _id; }
	}

    [JsonIgnore]
    public string Description
    {
        get { return _description; }
    }
}
