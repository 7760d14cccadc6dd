// Stand-in for the native translation library (Dynamo.Proxy): the objects that its reader makes
// of a CAD file, and the vectors and enums it passes across. See FileLoader.cs for the reader.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Interfaces;

using G = Autodesk.DesignScript.Geometry;

namespace Dynamo.Proxy
{
    public enum PropertyName { Color, InstanceDefLabel }

    public enum GeometryType { Unknown, Face }

    public enum GeometrySubType { Unknown, Planar }

    public class DoubleVector : List<double> { }

    public class PointerVector : List<IntPtr> { }

    public class VectorOfDoubleVector : List<DoubleVector> { }

    public class ImportedObject : IDisposable
    {
        internal string Id;
        internal string Label;
        internal bool IsDefinition;
        internal readonly List<string> StyleIds = new List<string>();
        internal readonly Dictionary<PropertyName, List<string>> Properties = new Dictionary<PropertyName, List<string>>();

        public string GetObjectId() => Id;
        public string GetLabel() => Label;
        public bool GetIsDefinition() => IsDefinition;
        public List<string> GetStyleIds() => StyleIds;
        public Dictionary<PropertyName, List<string>> GetProperties() => Properties;
        public bool HasProperty(PropertyName name) => Properties.ContainsKey(name);
        public bool HasPropertyValue(PropertyName name, string value) => GetPropertyValues(name).Contains(value);

        public List<string> GetPropertyValues(PropertyName name)
        {
            return Properties.TryGetValue(name, out var values) ? values : new List<string>();
        }

        public void Dispose() { }
    }

    public class Layer : ImportedObject
    {
        internal string Description;
        internal readonly List<string> ItemIds = new List<string>();

        public string GetDescription() => Description;
        public List<string> GetItemIds() => ItemIds;
    }

    public class Point : ImportedObject
    {
        internal DoubleVector Vertices;

        public DoubleVector GetVerticesOfPoint() => Vertices;
    }

    /// <summary>
    /// A polyline of straight segments, one between each pair of vertices, closed on request.
    /// </summary>
    public class Curve : ImportedObject
    {
        internal readonly List<DoubleVector> Vertices = new List<DoubleVector>();
        internal bool Closed;

        public int getArrayLength() => Closed ? Vertices.Count : Vertices.Count - 1;
        public IntPtr GetAsmCurve(int index) => GetTransformedCopy(null, index);

        public IntPtr GetTransformedCopy(DoubleVector transform, int index)
        {
            return NativePointer.From(new G.Curve(Instance.Apply(transform, Vertices[index]),
                Instance.Apply(transform, Vertices[(index + 1) % Vertices.Count])));
        }
    }

    /// <summary>
    /// One planar face over its corners.
    /// </summary>
    public class Brep : ImportedObject
    {
        internal readonly List<DoubleVector> Corners = new List<DoubleVector>();

        /// <summary>
        /// Both values are fixed in this stub, because each Brep it reads is one 3DFACE.
        /// </summary>
        public GeometryType GetGeometryType() => GeometryType.Face;
        public GeometrySubType GetGeometrySubType() => GeometrySubType.Planar;
        public IntPtr GetAsmBody() => GetTransformedCopy(null);

        public IntPtr GetTransformedCopy(DoubleVector transform)
        {
            var face = Corners.Select(corner => Instance.Apply(transform, corner)).ToList();
            return NativePointer.From(new G.Solid(new List<List<G.Point>> { face }));
        }
    }

    public class RenderStyle : ImportedObject
    {
        internal uint DiffuseColor;

        public uint GetDiffuseColor() => DiffuseColor;
    }

    public class Instance : ImportedObject
    {
        internal string ChildId;
        internal DoubleVector Transform;

        public string GetChildId() => ChildId;
        public DoubleVector GetTransform() => Transform;

        /// <summary>
        /// Returns the transform that applies the first, then the second.
        /// </summary>
        public static DoubleVector GetMultiplication(DoubleVector first, DoubleVector then)
        {
            var product = new DoubleVector();
            for (int row = 0; row < 12; row += 4)
            {
                for (int col = 0; col < 4; col++)
                {
                    product.Add(then[row] * first[col] + then[row + 1] * first[4 + col] + then[row + 2] * first[8 + col]
                        + (col == 3 ? then[row + 3] : 0));
                }
            }
            return product;
        }

        /// <summary>
        /// Places a vertex by a row-major 3x4 transform; a null transform leaves it where it is.
        /// </summary>
        internal static G.Point Apply(DoubleVector transform, DoubleVector vertex)
        {
            if (transform == null)
                return G.Point.ByCoordinates(vertex[0], vertex[1], vertex[2]);
            Func<int, double> row = r => transform[r] * vertex[0] + transform[r + 1] * vertex[1] + transform[r + 2] * vertex[2] + transform[r + 3];
            return G.Point.ByCoordinates(row(0), row(4), row(8));
        }
    }

    public class Component : ImportedObject
    {
        internal readonly List<string> ChildIds = new List<string>();

        public List<string> GetChildIds() => ChildIds;
    }

    public class Part : Component { }

    public class Assembly : Component { }

    public class IndexMesh : ImportedObject
    {
        internal readonly List<DoubleVector> Vertices = new List<DoubleVector>();
        internal readonly List<List<uint>> Facets = new List<List<uint>>();

        public uint GetNumVertices() => (uint)Vertices.Count;
        public uint GetNumFacets() => (uint)Facets.Count;
        public DoubleVector GetVertexCoordinates(uint vertex) => Vertices[(int)vertex];
        public uint GetNumFacetVertices(uint facet) => (uint)Facets[(int)facet].Count;
        public uint GetFacetVertexIndex(uint facet, uint corner) => Facets[(int)facet][(int)corner];
    }
}
