// Stand-in for the Precise Locale plug-in (the device's region settings). GetRegion answers the
// region of this machine's culture (two-letter code, "US" when the culture has none); the
// stand-in-only SetRegion sets the device region, e.g. for a test. EngineLoop.Reset restores it.
using System.Globalization;
using UnityEngine;

public static class PreciseLocale
{
    private static string _region;

    static PreciseLocale()
    {
        EngineLoop.OnReset += () => _region = null;
    }

    public static string GetRegion()
    {
        return _region ?? (_region = SystemRegion());
    }

    /// <summary>Stand-in only.</summary>
    public static void SetRegion(string region)
    {
        _region = region;
    }

    private static string SystemRegion()
    {
        try
        {
            var name = CultureInfo.CurrentCulture.Name;
            return string.IsNullOrEmpty(name) ? "US" : new RegionInfo(name).TwoLetterISORegionName;
        }
        catch (System.ArgumentException)
        {
            return "US";
        }
    }
}
