/*
 * Wraps an imported curve set that holds several native curves addressed by index. Each member
 * returns zero or IntPtr.Zero when the proxy is missing or is not a curve.
 */
using System;
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Interfaces;
using Autodesk.DesignScript.Runtime;
using Dynamo.Proxy;

using Curve = Autodesk.DesignScript.Geometry.Curve;

namespace Dynamo.Translation.Base
{
    [SupressImportIntoVM]
    public class Curves: ImportedObject
    {
        public IntPtr AsmCurve(int index)
        {
            var curve = ProxyObject as Proxy.Curve;
            return curve == null ? IntPtr.Zero : curve.GetAsmCurve(index);
        }
        public IntPtr GetTransformedCopy(DoubleVector trans, int index)
        {
            var curve = ProxyObject as Proxy.Curve;
            return curve == null ? IntPtr.Zero : curve.GetTransformedCopy(trans, index);
        }
        /// <summary>
        /// This is zero after disposal, so loops from 0 to CurveArrayLength - 1 simply do nothing.
        /// </summary>
        public int CurveArrayLength { 
            get { 
                var curve = ProxyObject as Proxy.Curve; return curve == null ? 0 : curve.getArrayLength(); 
            } 
        }
        internal Curves(Proxy.Curve curve) : base(curve)
        {
        }
    }
}
