/*
 * Models a part or assembly that lists child object IDs and turns them into Dynamo geometry.
 * ToGeometry resolves the children through the CAD's loader, converts bodies and meshes directly
 * and recurses through instances.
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

namespace Dynamo.Translation.Base
{
    [SupressImportIntoVM]
    public class Component : ImportedObject
    {
        internal Component(Proxy.Component component) : base(component)
        {
        }

        public IEnumerable<string> GetChildIds()
        {
            var comp =  ProxyObject as Proxy.Component;
            return comp == null ? Enumerable.Empty<string>() : comp.GetChildIds();
        }
        /// <summary>
        /// Returns the same IDs as GetChildIds, exposed as a property.
        /// </summary>
        public IEnumerable<string> ItemIds { get {
                var comp = ProxyObject as Proxy.Component;
                return comp == null ? Enumerable.Empty<string>() : comp.GetChildIds();
            } }
        public IEnumerable<string> StyleIds { get {
                var comp = ProxyObject as Proxy.Component;
                return comp == null ? Enumerable.Empty<string>() : comp.GetStyleIds();
            }  }

        /// <summary>
        /// cadSource and its FileLoader must be non-null. Children are looked up with definitions
        /// included, and any child that is not a brep, mesh or instance adds nothing.
        /// </summary>
        public IEnumerable<object> ToGeometry(CAD cadSource)
        {
            var geometryList = new List<object>();
            // Self-containment - assembly should be self-contained
            foreach (var partOrSubAssembly in cadSource.FileLoader.GetObjectsFromIds(ItemIds, true))
            {
               if (partOrSubAssembly is Brep brep)
                {
                    var asmBody = brep.AsmBody;
                    // A zero pointer means the brep has no body, so it is skipped.
                    if (asmBody != IntPtr.Zero)
                        geometryList.AddRange(Geometry.FromNativePointer(asmBody));
                }
                else if (partOrSubAssembly is IndexMesh mesh)
                {
                    geometryList.Add(mesh.ToMesh());
                }
                else if (partOrSubAssembly is Instance instance)
                {
                    // Recursive
                    geometryList.AddRange(instance.ToGeometries(cadSource));
                }
            }
            // Results follow the loader's object order, not the order of ItemIds.
            return geometryList;
        }
    }
}
