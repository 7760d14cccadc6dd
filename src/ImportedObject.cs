/*
 * Base wrapper around a native imported object. It owns the proxy, caches its ID at construction
 * and forwards label, property and definition queries to it, returning empty or false once the
 * proxy is released. ConvertToGeometries walks a CAD's non-definition objects and turns bodies,
 * points, curves, meshes and instances into Dynamo geometry, skipping parts and assemblies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Interfaces;
using Autodesk.DesignScript.Runtime;
using Dynamo.Proxy;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Curve = Autodesk.DesignScript.Geometry.Curve;
using ProxyProperty = Dynamo.Proxy.PropertyName;

namespace Dynamo.Translation.Base
{
    [SupressImportIntoVM]
    public class ImportedObject: DisposableObject
    {
        // This constructor is defined so that ImportedObject can't
        // be instantiated without getting a wrapped DLL object.
        private ImportedObject() : base() { }

        Proxy.ImportedObject proxyObject;
        /// <summary>
        /// The ID is set once from the proxy, so it stays readable after disposal.
        /// </summary>
        public string Id { get; private set; }

        ~ImportedObject() => Dispose(false);

        protected override void ReleaseManagedResources()
        {
            if(this.proxyObject != null)
            {
                this.proxyObject.Dispose();
                // Nulling the field makes every later query take its empty or false branch.
                this.proxyObject = null;
            }
        }
        public static IEnumerable<object> ConvertToGeometries(CAD cadSource)
        {
            // A null CAD gives null, not an empty list.
            if (cadSource == null) return null;
            var geometryList = new List<object>();
            // Definitions are excluded, and kinds not matched below, such as layers and render
            // styles, add nothing.
            foreach (var par in cadSource.GetObjects(false))
            {
                if (par is Brep)
                {
                    var brpPar = par as Brep;
                    var asmBody = brpPar.AsmBody;
                    if(asmBody != IntPtr.Zero)
                        geometryList.AddRange(Autodesk.DesignScript.Geometry.Geometry.FromNativePointer(asmBody));

                }
                // For self-containment
                else if (par is  Part || par is Assembly)
                {
                    // Do nothing, we're only including top-level assemblies
                }
                else if (par is Points)
                {
                    var ptsPar = par as Points;
                    // Only exactly three values are read, as X, Y and Z: [1, 2, 3] becomes
                    // Point(1, 2, 3), and any other count is skipped.
                    if(ptsPar.PointVertices.Count() == 3)
                    {
                        var pt = Autodesk.DesignScript.Geometry.Point.ByCoordinates(ptsPar.PointVertices.ElementAt(0),
                            ptsPar.PointVertices.ElementAt(1), ptsPar.PointVertices.ElementAt(2));
                        geometryList.Add(pt);

                    }
                }
                else if (par is Curves)
                {
                    var crvPar = par as Curves;
                    // Each curve index in the set is converted separately, and zero pointers are
                    // skipped.
                    for (int i = 0; i < crvPar.CurveArrayLength; i++)
                    {
                        var curvePtr = crvPar.AsmCurve(i);
                        if (curvePtr != IntPtr.Zero)
                            geometryList.AddRange(Geometry.FromNativePointer(curvePtr));
                    }
                }
                else if(par is Instance)
                {
                    var inst = par as Instance;
                    geometryList.AddRange(inst.ToGeometries(cadSource));
                }
                else if(par is IndexMesh)
                {
                    var indMesh = par as IndexMesh;
                    geometryList.Add(indMesh.ToMesh());
                }
            }
            return geometryList;
        }
        [SupressImportIntoVM]
        public string Label => this.ProxyObject?.GetLabel();

        [SupressImportIntoVM]
        public override string ToString()
        {
            // An empty or missing label prints as ?, for example Layer(ID = x, Label = ?).
            return $"{GetType().Name}(ID = {Id}, Label = {(string.IsNullOrEmpty(Label)? "?" : Label)})";
        }

        [SupressImportIntoVM]
        public bool HasProperty(ProxyProperty name) => this.proxyObject != null && this.proxyObject.HasProperty(name);

        [SupressImportIntoVM]
        public bool HasPropertyValue(ProxyProperty name, string value) => this.proxyObject != null && this.proxyObject.HasPropertyValue(name, value);

        [SupressImportIntoVM]
        public IEnumerable<string> GetPropertyValues(ProxyProperty name)
        {
            if (this.proxyObject != null)
                return this.proxyObject.GetPropertyValues(name);

            return Enumerable.Empty<string>();
        }

        [SupressImportIntoVM]
        public IDictionary<ProxyProperty, ISet<string>> GetProperties()
        {
            var props = new Dictionary<PropertyName, ISet<string>>();
            if (this.proxyObject != null)
            {
                // Each value set is copied into a new HashSet, so changing the result leaves the
                // proxy's data alone; the result is empty once the proxy is released.
                var proxyProps = this.proxyObject.GetProperties();
                foreach (var proxyProp in proxyProps)
                {
                    props.Add(proxyProp.Key, new HashSet<string>(proxyProp.Value));
                }

            }
            return props;
        }

        [SupressImportIntoVM]
        public bool IsDefinition => this.proxyObject != null && ProxyObject.GetIsDefinition();
        
        protected Proxy.ImportedObject ProxyObject => this.proxyObject;

        /// <summary>
        /// proxyObject must be non-null, since its ID is read first. The wrapper then owns the
        /// proxy and disposes it on Dispose.
        /// </summary>
        protected ImportedObject(Proxy.ImportedObject proxyObject)
        {
            this.Id = proxyObject.GetObjectId();
            this.proxyObject = proxyObject;
        }
    }
}
