/*
 * Holds one sound's config entry as read by Newtonsoft.Json: its id, volume factor, resource path
 * and the levels that preload it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SoundsFramework
{
    public class SoundItem
    {
        [JsonProperty]
        public string SoundId { get; private set; }
        
        [JsonProperty]
        public float Volume { get; private set; }
        
        [JsonProperty]
        public string ClipResourcesPath { get; private set; }

        [JsonProperty] 
        private List<LevelId> _scenes = new List<LevelId>();

        /// <summary>
        /// Returns a fresh copy each time, so changes to the result never reach the stored list.
        /// </summary>
        [JsonIgnore]
        public List<LevelId> Scenes => new List<LevelId>(_scenes);

        public SoundItem()
        {
            SoundId = string.Empty;
            // Full volume unless the config sets a value; pool objects multiply their relative
            // level by it.
            Volume = 1f;
            ClipResourcesPath = string.Empty;
            _scenes = new List<LevelId>();
        }
    
        public SoundItem(string soundId)
        {
            SoundId = soundId;
            Volume = 1f;
            ClipResourcesPath = string.Empty;
            _scenes = new List<LevelId>();
        }
    }
}
