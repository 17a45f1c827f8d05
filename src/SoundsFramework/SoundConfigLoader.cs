/*
 * Reads the SoundItem list from the resources config through FileManager, returning an empty list
 * when nothing loads.
 */
using System.Collections.Generic;

namespace SoundsFramework
{
    public static class SoundConfigLoader
    {
        private const string SoundsConfigFilePath = "Sounds/SoundsConfig";

        public static List<SoundItem> LoadConfig()
        {
            return FileManager.LoadFromResources<List<SoundItem>>(SoundsConfigFilePath) ?? new List<SoundItem>();
        }
    }
}
