/*
 * Writes Dynamo geometry to a CAD file through a native writer. FromGeometries sorts the input
 * into solids, curves and points. It converts solids and curves to native pointer lists and points
 * to coordinate triples, then probes write access to the target. Finally it hands all three lists
 * to the writer and returns the path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Interfaces;
using Autodesk.DesignScript.Runtime;
using Dynamo.Proxy;
using Dynamo.Translation.Properties;
using Curve = Autodesk.DesignScript.Geometry.Curve;

namespace Dynamo.Translation.Base
{
    public class FileWriter: DisposableObject
    {
        [SupressImportIntoVM]
        private FileWriter()
        {
        }

        ~FileWriter() => Dispose(false);

        /// <summary>
        /// The class holds no resources of its own; the native writer lives only inside
        /// FromGeometries.
        /// </summary>
        protected override void ReleaseManagedResources()
        {
        }

        [IsVisibleInDynamoLibrary(false)]
        public static string FromGeometries(string filePath, IEnumerable<Geometry> geometries)
        {
            Utilities.CheckFileValidity(filePath, false);
            var solids = new List<Geometry>();
            var curves = new List<Geometry>();
            var points = new List<Geometry>();
            var ptrListCurve = new PointerVector();
            var ptrList = new PointerVector();
            var vecOfDblVec = new VectorOfDoubleVector();
            foreach (var geom in geometries)
            {
                // Geometry of any other kind is dropped without notice.
                if (geom is Solid) { solids.Add(geom); }
                else if (geom is Curve) { curves.Add(geom); }
                else if (geom is Autodesk.DesignScript.Geometry.Point) { points.Add(geom); }
            }
            Geometry.ToNativePointer(solids).ForEach(x => ptrList.Add(x));
            Geometry.ToNativePointer(curves).ForEach(x => ptrListCurve.Add(x));

            if (points.Count != 0)
            {
                foreach (var geom in points)
                {
                    var pt = (Autodesk.DesignScript.Geometry.Point)geom;
                    var ptVec = new DoubleVector();
                    // Each point becomes one vector of three values: the point (1, 2, 3) adds [1,
                    // 2, 3].
                    ptVec.Add(pt.X); ptVec.Add(pt.Y); ptVec.Add(pt.Z);
                    vecOfDblVec.Add(ptVec);
                }
            }
            try
            {
                var fileInfo = new FileInfo(filePath);
                // Opening for write creates the file when it is absent and closes it at once; it
                // only checks that writing is possible.
                using (fileInfo.OpenWrite()) { }
            }
            catch (DirectoryNotFoundException)
            {
                // A missing directory is reported as UnauthorizedAccessException. This catch must
                // come before the IOException one, since DirectoryNotFoundException derives from
                // IOException.
                throw new UnauthorizedAccessException(Resources.Warning_FileWriteDirectoryNotFound);
            }
            catch (UnauthorizedAccessException)
            {
                throw new UnauthorizedAccessException(Resources.Warning_FileWriteInUse);
            }
            catch (IOException)
            {
                throw new IOException(Resources.Warning_FileWriteInUse);
            }

            // The writer is disposed right after writing, also when Write throws.
            using (var writer = new Proxy.FileWriter())
            {
                writer.Write(filePath, ptrList, ptrListCurve, vecOfDblVec);
            }

            return filePath;
        }
    }
}
