/*
 * Checks a CAD file path before loading and throws a different exception type for each failed
 * check.
 */
using System.IO;
using Autodesk.DesignScript.Runtime;
using Dynamo.Proxy;

namespace Dynamo.Translation.Base
{
    internal class Utilities
    {
        internal static void CheckFileValidity(string filePath, bool mustExist)
        {
            // Because && binds tighter than ||, a null or empty path always throws, while a
            // missing file throws only when mustExist is set.
            if (string.IsNullOrEmpty(filePath) || mustExist &&
                !File.Exists(filePath))
                throw new FileNotFoundException(Properties.Resources.Warning_FileNotFound);

            // A bare file name with no directory part is rejected.
            if (string.IsNullOrEmpty(Path.GetDirectoryName(filePath)))
                throw new IOException(Properties.Resources.Warning_FilePathIncomplete);
            
            var extension = Path.GetExtension(filePath);
            // The comparison is lower-cased, so .DWG and .Dxf pass as well.
            if (!extension.ToLower().Equals(".dwg") && !extension.ToLower().Equals(".dxf"))
            {
                throw new FileLoadException(Properties.Resources.Warning_FileFormatNotSupported);
            }
        }
    }
}
