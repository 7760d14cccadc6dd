// Stand-in for the host's geometry library (Autodesk.DesignScript.Geometry). The real one sits on
// a geometry kernel; these hold plain coordinates: points, straight segments, bodies of planar
// faces and meshes.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Interfaces;

namespace Autodesk.DesignScript.Geometry
{
    public abstract class Geometry
    {
        public static Geometry[] FromNativePointer(IntPtr pointer)
        {
            return new[] { (Geometry)NativePointer.Take(pointer) };
        }

        public static List<IntPtr> ToNativePointer(List<Geometry> geometries)
        {
            return geometries.ConvertAll(NativePointer.From);
        }
    }

    public class Point : Geometry
    {
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }

        public static Point ByCoordinates(double x, double y, double z)
        {
            return new Point { X = x, Y = y, Z = z };
        }

        /// <summary>
        /// The host's Point prints each coordinate with three decimals (X = 5.000); this stub
        /// prints the plain double (X = 5), which is the form the tests' expected strings assume.
        /// </summary>
        public override string ToString()
        {
            return $"Point(X = {X}, Y = {Y}, Z = {Z})";
        }
    }

    /// <summary>
    /// A straight segment.
    /// </summary>
    public class Curve : Geometry
    {
        internal Curve(Point start, Point end)
        {
            StartPoint = start;
            EndPoint = end;
        }

        public Point StartPoint { get; }
        public Point EndPoint { get; }

        public override string ToString()
        {
            return $"Curve(StartPoint = {StartPoint}, EndPoint = {EndPoint})";
        }
    }

    /// <summary>
    /// A body of planar faces, each a list of points.
    /// </summary>
    public class Solid : Geometry
    {
        internal Solid(List<List<Point>> faces)
        {
            Faces = faces;
        }

        internal List<List<Point>> Faces { get; }

        public override string ToString()
        {
            return $"Solid(Faces = {string.Join(", ", Faces.Select(face => "[" + string.Join(", ", face) + "]"))})";
        }
    }

    public class Mesh
    {
        public Point[] VertexPositions { get; private set; }
        public IndexGroup[] FaceIndices { get; private set; }

        public static Mesh ByPointsFaceIndices(IEnumerable<Point> vertexPositions, IEnumerable<IndexGroup> indices)
        {
            return new Mesh { VertexPositions = vertexPositions.ToArray(), FaceIndices = indices.ToArray() };
        }

        public override string ToString()
        {
            return $"Mesh(VertexPositions = [{string.Join(", ", (object[])VertexPositions)}], FaceIndices = [{string.Join(", ", (object[])FaceIndices)}])";
        }
    }

    public class IndexGroup
    {
        public uint A { get; private set; }
        public uint B { get; private set; }
        public uint C { get; private set; }
        public uint D { get; private set; }
        public uint Count { get; private set; }

        public static IndexGroup ByIndices(uint a, uint b, uint c)
        {
            return new IndexGroup { A = a, B = b, C = c, Count = 3 };
        }

        public static IndexGroup ByIndices(uint a, uint b, uint c, uint d)
        {
            return new IndexGroup { A = a, B = b, C = c, D = d, Count = 4 };
        }

        public override string ToString()
        {
            return Count == 3 ? $"({A}, {B}, {C})" : $"({A}, {B}, {C}, {D})";
        }
    }
}
