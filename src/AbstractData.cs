/*
 * Id and description record whose private fields Newtonsoft serializes under their own names; the
 * read-only properties are ignored so nothing is written twice.
 */
using Newtonsoft.Json;

[System.Serializable]
public class AbstractData
{
	[JsonProperty] private int _id;
	[JsonProperty] private string _description = string.Empty;

    public AbstractData(int id, string description)
    {
        _id = id;
        _description = description;
    }

	[JsonIgnore] public int Id { get { return _id; } }
	[JsonIgnore] public string Description { get { return _description; } }
}
