// Stand-in for the native translation library's writer (Dynamo.Proxy.FileWriter). It writes DXF
// text whatever the extension: a 3DFACE for each face of each solid, a LINE for each curve and a
// POINT for each point, each with a handle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.DesignScript.Interfaces;

using G = Autodesk.DesignScript.Geometry;

namespace Dynamo.Proxy
{
    public class FileWriter : IDisposable
    {
        public void Write(string filePath, PointerVector solids, PointerVector curves, VectorOfDoubleVector points)
        {
            var text = new StringBuilder("0\nSECTION\n2\nENTITIES\n");
            int handle = 0;
            void Entity(string type, IList<G.Point> corners)
            {
                text.Append($"0\n{type}\n5\n{++handle:X}\n8\n0\n");
                for (int i = 0; i < corners.Count; i++)
                    text.Append(FormattableString.Invariant($"{10 + i}\n{corners[i].X}\n{20 + i}\n{corners[i].Y}\n{30 + i}\n{corners[i].Z}\n"));
            }

            foreach (var solid in solids.Select(pointer => (G.Solid)NativePointer.Take(pointer)))
            {
                // A 3DFACE has four corners; a triangle repeats its last one.
                foreach (var face in solid.Faces)
                    Entity("3DFACE", face.Concat(Enumerable.Repeat(face[^1], 4 - face.Count)).ToList());
            }
            foreach (var curve in curves.Select(pointer => (G.Curve)NativePointer.Take(pointer)))
                Entity("LINE", new[] { curve.StartPoint, curve.EndPoint });
            foreach (var point in points)
                Entity("POINT", new[] { G.Point.ByCoordinates(point[0], point[1], point[2]) });
            File.WriteAllText(filePath, text.Append("0\nENDSEC\n0\nEOF\n").ToString());
        }

        public void Dispose() { }
    }
}
