/// <summary>
/// Labels device form factor and screen aspect ratio; zero means none in both enums.
/// </summary>
public enum DeviceType
{
    none = 0,
    phone,
    tablet
}

public enum DeviceAspectRatio
{
    none = 0,
    ratio_4x3,
    ratio_3x2,
    ratio_16x10,
    ratio_16x9,
    ratio_2x1
}
