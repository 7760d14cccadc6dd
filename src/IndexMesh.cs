/*
 * Converts an imported index-mesh proxy into a Dynamo Mesh. ToMesh reads every vertex from the
 * proxy and, when a transform is given, maps each one through GetTransformedPoint. It then copies
 * each facet's vertex indices into a triangle or quad IndexGroup, and any other facet size aborts
 * the whole conversion.
 */
using System.Collections.Generic;
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Runtime;
using Dynamo.Proxy;

namespace Dynamo.Translation.Base
{
    [SupressImportIntoVM]
    public class IndexMesh : ImportedObject
    {
        /// <summary>
        /// The first twelve transform entries act as three rows of a 3x4 affine matrix. For
        /// example, rows (1,0,0,5), (0,1,0,0), (0,0,1,0) move vertex (1,2,3) to (6,2,3). With no
        /// transform, the vertex is used as is.
        /// </summary>
        private Autodesk.DesignScript.Geometry.Point GetTransformedPoint(DoubleVector vertex, DoubleVector transform = null)
        {
            if (transform == null)
                return Autodesk.DesignScript.Geometry.Point.ByCoordinates(vertex[0], vertex[1], vertex[2]);

            double[] p =
            {
                transform[0] * vertex[0] + transform[1] * vertex[1] + transform[2] * vertex[2] + transform[3],
                transform[4] * vertex[0] + transform[5] * vertex[1] + transform[6] * vertex[2] + transform[7],
                transform[8] * vertex[0] + transform[9] * vertex[1] + transform[10] * vertex[2] + transform[11]
            };

            return Autodesk.DesignScript.Geometry.Point.ByCoordinates(p[0], p[1], p[2]);
        }

        public Mesh ToMesh(DoubleVector transform = null)
        {
            var mesh = ProxyObject as Proxy.IndexMesh;
            uint vertexCount = mesh.GetNumVertices();
            uint facetCount = mesh.GetNumFacets();

            List<Autodesk.DesignScript.Geometry.Point> convertedVertices = new List<Autodesk.DesignScript.Geometry.Point>();
            List<IndexGroup> convertedFacets = new List<IndexGroup>();

            // Vertices are added in proxy order, so a list position equals the proxy vertex index
            // that the facet indices refer to.
            for (uint vNo = 0; vNo < vertexCount; vNo++)
            {
                var vertex = mesh.GetVertexCoordinates(vNo);
                convertedVertices.Add(GetTransformedPoint(vertex, transform));
            }

            for (uint fNo = 0; fNo < facetCount; fNo++)
            {
                // Only three- and four-vertex facets map to an IndexGroup.
                if (mesh.GetNumFacetVertices(fNo) == 3)
                {
                    var v0 = mesh.GetFacetVertexIndex(fNo, 0);
                    var v1 = mesh.GetFacetVertexIndex(fNo, 1);
                    var v2 = mesh.GetFacetVertexIndex(fNo, 2);
                    convertedFacets.Add(IndexGroup.ByIndices(v0, v1, v2));
                }
                else if (mesh.GetNumFacetVertices(fNo) == 4)
                {
                    var v0 = mesh.GetFacetVertexIndex(fNo, 0);
                    var v1 = mesh.GetFacetVertexIndex(fNo, 1);
                    var v2 = mesh.GetFacetVertexIndex(fNo, 2);
                    var v3 = mesh.GetFacetVertexIndex(fNo, 3);
                    convertedFacets.Add(IndexGroup.ByIndices(v0, v1, v2, v3));
                }
                else
                {
                    // A single facet of any other size makes the whole mesh fail, and no partial
                    // mesh is returned.
                    throw new System.IO.InvalidDataException(Properties.Resources.Warning_MeshConversionFailed);
                }
            }

            return Mesh.ByPointsFaceIndices(convertedVertices, convertedFacets);
        }

        public override string ToString()
        {
            return string.Format("Mesh(ID = {0})", this.Id);
        }

        internal IndexMesh(Proxy.IndexMesh indexMesh) : base(indexMesh)
        {
        }
    }
}
