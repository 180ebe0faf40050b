// Stand-in for Unity's Renderer, MeshRenderer and SkinnedMeshRenderer: they hold materials; reading
// Renderer.material gives the renderer its own copy of the shared material, as Unity does.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        [System.NonSerialized] Material instance;
        [System.NonSerialized] int instanceOf; // Instantiate copies every field: a clone makes its own copy

        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }

        public Material material
        {
            get
            {
                if (m_Material == null) return null;
                if (!ReferenceEquals(m_Material, instance) || instanceOf != GetInstanceID())
                {
                    instanceOf = GetInstanceID();
                    instance = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    m_Material = instance;
                }
                return m_Material;
            }
            set { m_Material = value; instance = value; instanceOf = GetInstanceID(); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }
}
