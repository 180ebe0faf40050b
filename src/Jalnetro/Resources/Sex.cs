namespace Jalnetro.Resources
{
    /// <summary>
    /// The avatar's sex; the values are what profiles store (0 female, 1 male) and the names are
    /// the key prefixes ("female", "male") used in PlayerPrefs and asset paths.
    /// </summary>
    public enum Sex
    {
        female = 0,
        male = 1
    }
}
