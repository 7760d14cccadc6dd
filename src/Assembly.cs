/*
 * Wraps an assembly proxy as a Component, adding only a display string built from its ID and
 * label.
 */
using Autodesk.DesignScript.Runtime;

namespace Dynamo.Translation.Base
{
    [SupressImportIntoVM]
    public class Assembly : Component
    {
        public override string ToString()
        {
            return $"Assembly(ID = {Id}, Label = {Label})";
        }

        internal Assembly(Proxy.Assembly assembly) : base(assembly)
        {
        }
    }
}
