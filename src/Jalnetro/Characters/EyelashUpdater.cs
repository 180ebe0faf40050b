/*
 * A TextureUpdater adding nothing, so AssembleCharacter sets its part as a texture.
 */
namespace Jalnetro.Characters
{
    public class EyelashUpdater : TextureUpdater
    {
    }
}
