/*
 * Wraps a point proxy and exposes its coordinates as a flat sequence of doubles, which is empty
 * when the wrapped object is not a point proxy.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Runtime;

namespace Dynamo.Translation.Base
{
    [SupressImportIntoVM]
    public class Points : ImportedObject
    {
        public IEnumerable<double> PointVertices
        {
            get => this.ProxyObject is Proxy.Point point ? point.GetVerticesOfPoint() : Enumerable.Empty<double>();
        }

        public override string ToString()
        {
            // Joins the coordinates with commas, so the values 1, 2, 3 print as (PointCoordinate =
            // 1, 2, 3).
            return string.Format("(PointCoordinate = {0})", string.Join(", ", this.PointVertices ?? Enumerable.Empty<double>()));
        }

        internal Points(Proxy.Point point) : base(point)
        {
        }
    }
}
