// Stand-in for Es.InkPainter's InkCanvas: the painted main texture of a material on its object.
using System.Linq;
using UnityEngine;

namespace Es.InkPainter
{
    public class InkCanvas : MonoBehaviour
    {
        /// <summary>A RenderTexture holding the current main texture of the named material.</summary>
        public RenderTexture GetPaintMainTexture(string materialName)
        {
            Material material = gameObject.components.OfType<Renderer>().Select(r => r.material).FirstOrDefault(m => m != null && m.name == materialName);
            if (material == null) return null;
            RenderTexture rt = new RenderTexture(material.mainTexture.width, material.mainTexture.height, 0);
            Graphics.Blit(material.mainTexture, rt);
            return rt;
        }
    }
}
