namespace Jalnetro.Characters
{
    /// <summary>
    /// The head slot; its object also carries the Animation head clips play on.
    /// </summary>
    public class HeadUpdater : MeshUpdater
    {
    }
}
