/*
 * Wraps a part proxy as a Component, adding only a display string built from its ID and label.
 */
using Autodesk.DesignScript.Runtime;

namespace Dynamo.Translation.Base
{
    [SupressImportIntoVM]
    public class Part : Component
    {
        public override string ToString()
        {
            return $"Part(ID = {Id}, Label = {Label})";
        }

        internal Part(Proxy.Part part) : base(part)
        {
        }
    }
}
