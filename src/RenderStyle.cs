/*
 * Wraps a render-style proxy and exposes its diffuse color as a Dynamo Color.
 */
using Autodesk.DesignScript.Runtime;
using DSCore;

namespace Dynamo.Translation.Base
{
    [SupressImportIntoVM]
    public class RenderStyle : ImportedObject
    {
        /// <summary>
        /// Unpacks the color's components from the Color proxy
        /// SDK maintains color as 0xAARRGGBB
        /// </summary>
        public Color DiffuseColor
        {
            get
            {
                // A wrapped object that is not a render-style proxy yields fully transparent
                // black.
                if (!(ProxyObject is Proxy.RenderStyle))
                {
                    return Color.ByARGB(0, 0, 0, 0);
                }
                var rawDiffuseColor = (ProxyObject as Proxy.RenderStyle).GetDiffuseColor();
                // Each shift plus 0xFF mask isolates one byte. For example, 0x80FF4020 gives alpha
                // 128, red 255, green 64 and blue 32.
                var alpha = ((rawDiffuseColor >> 24) & 0xFF);
                var red = (int)((rawDiffuseColor >> 16) & 0xFF);
                var green = (int)((rawDiffuseColor >> 8) & 0xFF);
                var blue = (int)(rawDiffuseColor & 0xFF);
                return Color.ByARGB((int)alpha, red, green, blue);
            }
        }

        public override string ToString()
        {
            // Goes through the DiffuseColor getter, so a wrapped object that is not a render style
            // prints as transparent black.
            return string.Format("RenderStyle(ID = {0}, Diffuse {1})", this.Id, this.DiffuseColor);
        }

        internal RenderStyle(Proxy.RenderStyle style) : base(style)
        {
        }
    }
}
