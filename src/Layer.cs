/*
 * Wraps a layer proxy and exposes its description, the ids of the items it holds and its style
 * ids. Each getter queries the proxy on every access. When the wrapped object is not a layer
 * proxy, a getter falls back to an empty string or an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Runtime;
using Dynamo.Proxy;

namespace Dynamo.Translation.Base
{
    [SupressImportIntoVM]
    public class Layer : ImportedObject
    {
        public string Description
        {
            get => this.ProxyObject is Proxy.Layer layer ? layer.GetDescription() : string.Empty;
        }

        public IEnumerable<string> ItemIds
        {
            get => this.ProxyObject is Proxy.Layer layer ? layer.GetItemIds() : Enumerable.Empty<string>();
        }

        public IEnumerable<string> StyleIds
        {
            get => this.ProxyObject is Proxy.Layer layer ? layer.GetStyleIds() : Enumerable.Empty<string>();
        }

        public override string ToString()
        {
            return string.Format("Layer(ID = {0}, Label = {1})", this.Id, this.Label);
        }

        internal Layer(Proxy.Layer layer) : base(layer)
        {
        }
    }
}
