/*
 * Exposes a solid body read from an imported file. Each member casts the wrapped proxy to a brep
 * and falls back to a neutral value (Unknown, an empty list or IntPtr.Zero) when the proxy is
 * absent or of another kind. Geometry conversion reads AsmBody and turns a non-zero pointer into
 * Dynamo geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Runtime;
using Autodesk.DesignScript.Interfaces;
using Dynamo.Proxy;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Curve = Autodesk.DesignScript.Geometry.Curve;
using ProxyProperty = Dynamo.Proxy.PropertyName;

namespace Dynamo.Translation.Base
{
    [SupressImportIntoVM]
    public class Brep: ImportedObject
    {
        GeometryType Type {
            get {
                var brp = ProxyObject as Proxy.Brep;
                // Unknown also results after disposal, since the proxy reference is then null.
                return brp == null ? GeometryType.Unknown : brp.GetGeometryType();
            }
        }
        GeometrySubType SubType {
            get {
                var brp = ProxyObject as Proxy.Brep;
                return brp == null ? GeometrySubType.Unknown : brp.GetGeometrySubType();
            }
        }
        public IEnumerable<string> StyleIds { get {
                var brp = ProxyObject as Proxy.Brep;
                return brp == null ? Enumerable.Empty<string>() : brp.GetStyleIds();
            }
        }
        public IntPtr AsmBody { get {
                var brp = ProxyObject as Proxy.Brep;
                // A zero pointer means there is no body, so callers check for it before
                // converting.
                return brp == null ? IntPtr.Zero : brp.GetAsmBody();
            }
        }
        public IntPtr GetTransformedCopy(DoubleVector transform)
        {
            var brp = ProxyObject as Proxy.Brep;
            return brp == null ? IntPtr.Zero : brp.GetTransformedCopy(transform);
        }
        public override string ToString()
        {
            return $"{Type}(ID = {this.Id}, Sub Type = {SubType})";
        }
        internal Brep(Proxy.Brep brep) : base(brep) { }
    }
}
