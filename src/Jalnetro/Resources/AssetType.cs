namespace Jalnetro.Resources
{
    /// <summary>
    /// Avatar part and content kinds. The names are the PlayerPrefs keys (after the sex) and the
    /// server's "type" values; Enum.GetNames order is the order parts are assembled in, so a
    /// suit comes after the single top, bottom and shoe it overrides.
    /// </summary>
    public enum AssetType
    {
        top,
        bottom,
        shoe,
        suit,
        head,
        skincolor,
        haircut,
        mouth,
        eyebrow,
        beard,
        glass,
        eyeball,
        eyelash,
        eyemakeup,
        eyeshape,
        gif,
        scenario,
        multiscenario
    }
}
