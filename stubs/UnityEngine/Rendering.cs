// Stand-in for Unity's render pipeline components: PostProcessLayer (post-processing stack) and URP's UniversalAdditionalCameraData, plain state.
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessLayer : MonoBehaviour
    {
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class UniversalAdditionalCameraData : MonoBehaviour
    {
        public bool renderShadows = true;
    }
}
