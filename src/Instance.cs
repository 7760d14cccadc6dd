/*
 * Wraps an instance proxy, exposes its style ids, child id and transform, and expands it into
 * Dynamo geometry. ToGeometries looks up the child component through the CAD file loader and
 * combines this instance's transform with any outer one. It then walks the component's children,
 * and nested instances recurse with the combined transform, so transforms build up down the
 * hierarchy. Brep copies become geometry only after all children are visited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Runtime;
using Dynamo.Proxy;

namespace Dynamo.Translation.Base
{
    [SupressImportIntoVM]
    public class Instance : ImportedObject
    {
        public IEnumerable<string> StyleIds
        {
            get => this.ProxyObject is Proxy.Instance instance ? instance.GetStyleIds() : Enumerable.Empty<string>();
        }

        public string ChildId
        {
            get => this.ProxyObject is Proxy.Instance instance ? instance.GetChildId() : string.Empty;
        }

        public DoubleVector Transform
        {
            get => (this.ProxyObject as Proxy.Instance)?.GetTransform();
        }

        public IEnumerable<object> ToGeometries(CAD cadSource, DoubleVector transform = null)
        {
            var fileLoader = cadSource.FileLoader;
            // When the child is missing or is not a component, there are no child ids, and the
            // result is an empty list.
            var component = fileLoader.GetObjectFromIds(this.ChildId, true) as Component;
            var childIds = component?.GetChildIds() ?? Enumerable.Empty<string>();

            DoubleVector totalTransform;
            // Top-level calls pass null and use this instance's own transform. Nested calls
            // multiply this instance's transform (first argument) with the outer one (second).
            if (transform != null)
                totalTransform = Instance.GetMultiplication(this.Transform, transform);
            else totalTransform = this.Transform;

            List<object> childGeoms = new List<object>();
            List<IntPtr> brepCopies = new List<IntPtr>();

            // internal transform can then be applied to child items
            // do this through a method on each type that returns the transformed geometry
            foreach (var childId in childIds)
            {
                var child = fileLoader.GetObjectFromIds(childId, true);
                // Children of any type other than brep, index mesh or instance are skipped.
                if (child is Brep)
                {
                    var brepCopy = (child as Brep).GetTransformedCopy(totalTransform);
                    // A zero pointer means no copy was made, and it is dropped rather than
                    // converted.
                    if(brepCopy != IntPtr.Zero)
                        brepCopies.Add(brepCopy);
                }
                else if (child is IndexMesh)
                {
                    var indexMesh = child as IndexMesh;
                    var transformedMesh = indexMesh.ToMesh(totalTransform);
                    childGeoms.Add(transformedMesh);
                }
                else if (child is Instance)
                {
                    var instance = child as Instance;
                    childGeoms.AddRange(instance.ToGeometries(cadSource, totalTransform));
                }
            }

            // Brep geometry is appended after the mesh and nested-instance results, so the output
            // order differs from the child order.
            foreach(IntPtr i in brepCopies)
            {
                childGeoms.AddRange(Geometry.FromNativePointer(i));
            }

            return childGeoms;
        }

        public static DoubleVector GetMultiplication(DoubleVector v1, DoubleVector v2)
        {
            return Proxy.Instance.GetMultiplication(v1, v2);
        }

        public override string ToString()
        {
            // Shows the first definition-label property value, which is blank when the instance
            // has none.
            return string.Format("Instance(ID = {0}, Label = {1}, Definition Label = {2})", this.Id, this.Label, this.GetPropertyValues(PropertyName.InstanceDefLabel).FirstOrDefault());
        }

        internal Instance(Proxy.Instance instance): base(instance)
        {
        }
    }
}
