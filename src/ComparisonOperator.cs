/*
 * Lists the two operators a property condition can use; JSON stores them by member name, not by
 * number.
 */
using Autodesk.DesignScript.Runtime;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Dynamo.Translation.Base
{
    [SupressImportIntoVM]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ComparisonOperator
    {
        IsEqualTo,
        IsNotEqualTo
    }
}
