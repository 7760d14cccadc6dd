/*
 * Loads a CAD file through a native proxy and wraps every object it reports in the matching
 * ImportedObject subclass. FromPath checks the path and that the file can be opened exclusively.
 * The private constructor then resolves the on-disk name casing, loads the file and wraps the
 * objects once, and all later queries filter that cached list. Disposing releases the proxy, after
 * which the query methods return empty or null results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Interfaces;
using Autodesk.DesignScript.Runtime;
using Dynamo.Proxy;
using Dynamo.Translation.Properties;

using Curve = Autodesk.DesignScript.Geometry.Curve;
using ProxyProperty = Dynamo.Proxy.PropertyName;

namespace Dynamo.Translation.Base
{
    [SupressImportIntoVM]
    public class FileLoader : DisposableObject
    {
        Proxy.FileLoader fileLoader;
        bool loadSuccess;
        IEnumerable<ImportedObject> wrappedImportedObjects;

        /// <summary>
        /// The finalizer passes false, so the native proxy is not disposed from the finalizer.
        /// </summary>
        ~FileLoader() => Dispose(false);

        protected override void ReleaseManagedResources()
        {
            if(this.fileLoader != null)
            {
                this.fileLoader.Dispose();
                this.fileLoader = null;
            }
        }

        /// <summary>
        /// Loads a CAD file from a file path.
        /// Optionally specify the unit scaling factor (default is "kUnitType_CentiMeter").
        /// NOTE the unit must be the internal enum value and not the human-friendly value
        /// </summary>
        public static FileLoader FromPath(string filePath, string unit = "kUnitType_CentiMeter")
        {
            Utilities.CheckFileValidity(filePath, true);
            try
            {
                var fileInfo = new FileInfo(filePath);
                // Opening with FileShare.None fails when another process holds the file open; the
                // stream is closed at once and serves only as that check.
                using (fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.None)) { }
            }
            catch (IOException)
            {
                // Any IOException from the check is reported as the file being in use.
                throw new IOException(Resources.Warning_FileLoadInUse);
            }

            // The loader is built even when loading fails; it is disposed before the caller
            // receives the failure as FileLoadException.
            var fileLoader = new FileLoader(filePath, unit);

            if (!fileLoader.loadSuccess)
            {
                fileLoader.Dispose();
                throw new FileLoadException(Resources.Warning_FileLoadFailed);
            }

            return fileLoader;
        }

        [IsVisibleInDynamoLibrary(false)]
        public IEnumerable<ImportedObject> GetObjectsFromIds(IEnumerable<string> objectIds, bool includeDefinitions)
        {
            // A null list throws, while an empty list or a disposed loader returns an empty array.
            if (objectIds == null) throw new ArgumentNullException(nameof(objectIds));

            if (this.fileLoader == null || !objectIds.Any()) 
                return Array.Empty<ImportedObject>();

            // Convert input IDs to HashSet for efficient lookup.
            var objectIdSet = objectIds as HashSet<string> ?? new HashSet<string>(objectIds);

            // The filter is lazy: it runs when the caller enumerates, keeps file order rather than
            // input order, and yields each matching object once even if its ID is repeated in the
            // input.
            return wrappedImportedObjects.Where(obj => objectIdSet.Contains(obj.Id)
                                                    && (includeDefinitions || !obj.IsDefinition));
        }

        [IsVisibleInDynamoLibrary(false)]
        public ImportedObject GetObjectFromIds(string objectId, bool includeDefinitions)
        {
            if (objectId == null) throw new ArgumentNullException(nameof(objectId));

            if (this.fileLoader == null)
                return null;

            // Routing through GetObjectsFromIds keeps the definition filter the same. The first
            // match in file order is returned, or null when nothing matches.
            var objectIdsSet = new HashSet<string>() { objectId };
            
            var importedObjects = GetObjectsFromIds(objectIdsSet, includeDefinitions);

            return importedObjects?.FirstOrDefault();
        }

        [KeepReferenceThis]
        public IEnumerable<ImportedObject> GetImportedObjects(bool includeDefinitions)
        {
            if (this.fileLoader == null) 
                return Array.Empty<ImportedObject>();
            // The cached list is returned as-is when definitions are included.
            return includeDefinitions ? wrappedImportedObjects
                : wrappedImportedObjects.Where((obj) => !obj.IsDefinition);
        }
        /// <summary>
        /// Returns the file name of the loaded file.
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        public string FileName => Path.GetFileName(this.fileLoader?.GetFilePath());

        public override string ToString()
        {
            // The count excludes definitions.
            return $"FileLoader(\"{this.FileName}\", Object Count = {this.GetImportedObjects(false).Count()})";
        }

        private FileLoader(string filePath, string unit = "kUnitType_CentiMeter")
        {
            // The path is replaced by the matching entry from Directory.GetFiles, which carries
            // the file name casing stored on disk.
            filePath = GetFileNameCapitalization(filePath);
            this.fileLoader = new Proxy.FileLoader(filePath, unit);
            // Load's result is kept in loadSuccess for FromPath to check, and wrapping runs
            // regardless.
            this.loadSuccess = this.fileLoader.Load();
            this.wrappedImportedObjects = WrapObjects(this.fileLoader.GetImportedObjects());
        }

        private string GetFileNameCapitalization(string filePath)
        {
            var directoryName = Path.GetDirectoryName(filePath);
            var fileName = Path.GetFileName(filePath);

            // The file name is used as the search pattern; the first entry found is returned, or
            // null when none matches.
            return Directory.GetFiles(directoryName, fileName).FirstOrDefault();
        }

        private IEnumerable<ImportedObject> WrapObjects(Proxy.ImportedObjectList importedObjects)
        {
            var wrappedObjects = new List<ImportedObject>();
            int count = importedObjects.Count();
            for (int i = 0; i < count; i++)
            {
                var item = importedObjects.GetItem(i);
                ImportedObject wrapped;
                // Checks run in order, and the first matching proxy type decides the wrapper.
                if (item is Proxy.Layer layerItem)
                {
                    wrapped = new Layer(layerItem);
                }
                else if (item is Proxy.Brep brepItem)
                {
                    wrapped = new Brep(brepItem);
                }
                else if (item is Proxy.Point pointItem)
                {
                    wrapped = new Points(pointItem);
                }
                else if (item is Proxy.Curve curveItem)
                {
                    wrapped = new Curves(curveItem);
                }
                else if(item is Proxy.RenderStyle renderItem)
                {
                    wrapped = new RenderStyle(renderItem);
                }
                else if (item is Proxy.Instance instanceItem)
                {
                    wrapped = new Instance(instanceItem);
                }
                else if (item is Proxy.Part partItem)
                {
                    wrapped = new Part(partItem);
                }
                else if (item is Proxy.Assembly asmItem)
                {
                    wrapped = new Assembly(asmItem);
                }
                else if (item is Proxy.IndexMesh indexMeshItem)
                {
                    wrapped = new IndexMesh(indexMeshItem);
                }
                else
                {
                    // An unrecognised proxy type aborts wrapping and with it the whole
                    // construction.
                    throw new NotSupportedException();
                }
                wrappedObjects.Add(wrapped);
            }
            return wrappedObjects;
        }
    }
}
