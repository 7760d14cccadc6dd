/*
 * Represents an imported CAD file as a loader plus a set of selected object IDs. Import loads the
 * file and selects every object ID, definitions included. GetSubsetCAD makes views that share the
 * same loader but narrow the selection. GetObjects resolves the selection through the loader, and
 * only the instance created by Import disposes that loader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Interfaces;
using Autodesk.DesignScript.Runtime;
using Dynamo.Proxy;
using Dynamo.Translation.Properties;

using Curve = Autodesk.DesignScript.Geometry.Curve;

namespace Dynamo.Translation.Base
{
    public class CAD: DisposableObject
    {
        readonly HashSet<string> selectedIds = new HashSet<string>();
        bool shallowCopy;
        FileLoader fileLoader;
        private CAD() { }
        [IsVisibleInDynamoLibrary(false)]
        public CAD GetSubsetCAD(IEnumerable<string> ids)
        {
            // The subset shares this loader and is marked as a shallow copy, so disposing it
            // leaves the loader open.
            var cad = new CAD(fileLoader, true);
            // Only IDs already selected in this CAD survive: a selection {a, b} with ids {b, c}
            // gives {b}.
            cad.selectedIds.UnionWith(ids.Intersect(selectedIds));
            return cad;
        }
        [IsVisibleInDynamoLibrary(false)]
        public IEnumerable<ImportedObject> GetObjects(bool includeDefinitions)
        {
            if (fileLoader == null)
                return Array.Empty<ImportedObject>();
            return selectedIds == null ? fileLoader.GetImportedObjects(includeDefinitions)
                : fileLoader.GetObjectsFromIds(selectedIds, includeDefinitions);
        }
        ~CAD() => Dispose(false);

        protected override void ReleaseManagedResources()
        {
            // Shallow copies skip this so the shared loader stays usable; once the owner is
            // disposed, subsets get empty results from the loader.
            if (!this.shallowCopy)
            {
                fileLoader.Dispose();
                fileLoader = null;
            }
        }

        private CAD(FileLoader fileLoader, bool shallowCopy)
        {
            this.fileLoader = fileLoader;
            this.shallowCopy = shallowCopy;
            this.Id = Guid.NewGuid();
        }

        [IsVisibleInDynamoLibrary(false)]
        public Guid Id { get; private set; }

        [IsVisibleInDynamoLibrary(false)]
        public FileLoader FileLoader => fileLoader;
        [IsVisibleInDynamoLibrary(false)]
        public static CAD Import(string filePath)
        {
            // A null or empty path yields null rather than an exception; other path problems
            // surface from FileLoader.FromPath.
            if (string.IsNullOrEmpty(filePath)) return null;

            var fl = FileLoader.FromPath(filePath);
            var cad = new CAD(fl, false);
            cad.selectedIds.UnionWith(fl.GetImportedObjects(true).Select((o) => o.Id));
            return cad;
        }

        [IsVisibleInDynamoLibrary(false)]
        public static string Export(string filePath, Geometry[] geometry)
        {
            return FileWriter.FromGeometries(filePath, geometry);
        }

        [IsVisibleInDynamoLibrary(false)]
        public static IEnumerable<object> ConvertToGeometries(CAD CAD)
        {
            return ImportedObject.ConvertToGeometries(CAD);
        }

        public override string ToString()
        {
            return $"CAD(\"{this.fileLoader?.FileName}\", Object Count = {this.GetObjects(false).Count()})";
        }
    }
}
