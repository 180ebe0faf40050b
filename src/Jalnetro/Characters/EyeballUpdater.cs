/*
 * A MeshUpdater adding nothing, so AssembleCharacter swaps its part as a prefab instance.
 */
namespace Jalnetro.Characters
{
    public class EyeballUpdater : MeshUpdater
    {
    }
}
