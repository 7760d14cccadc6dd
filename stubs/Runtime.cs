// Stand-in for the host's attributes (Autodesk.DesignScript.Runtime): plain markers that the host
// reads when it loads the library as nodes.
using System;

namespace Autodesk.DesignScript.Runtime
{
    public class SupressImportIntoVMAttribute : Attribute { }

    public class IsVisibleInDynamoLibraryAttribute : Attribute
    {
        public IsVisibleInDynamoLibraryAttribute(bool visible)
        {
            Visible = visible;
        }

        public bool Visible { get; }
    }

    public class KeepReferenceAttribute : Attribute { }

    public class KeepReferenceThisAttribute : Attribute { }
}
