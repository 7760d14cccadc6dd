/*
 * Holds one property filter: a property name, a comparison operator and a value, with value
 * equality and JSON serialization. The name is written as its enum text and the operator under the
 * key OP. The string constructor restores the name when reading JSON.
 */
using System;
using System.Collections.Generic;
using Autodesk.DesignScript.Runtime;
using Dynamo.Proxy;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Dynamo.Translation.Base
{
    [SupressImportIntoVM]
    public struct Condition
    {
        PropertyName propertyName;
        ComparisonOperator comparisonOperator;
        string propertyValue;

        public Condition(PropertyName name, ComparisonOperator op, string value)
        {
            propertyName = name;
            comparisonOperator = op;
            propertyValue = value;
        }

        [JsonConstructor]
        public Condition(string name, ComparisonOperator op, string value)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException for a name that is
            // not a PropertyName member.
            propertyName = (PropertyName)Enum.Parse(typeof(PropertyName), name);
            comparisonOperator = op;
            propertyValue = value;
        }

        public override bool Equals(object obj)
        {
            return obj is Condition other && this == other;
        }

        public override int GetHashCode()
        {
            // The XOR of the three field hashes matches operator ==, so equal conditions hash
            // alike; a null value contributes 0.
            return propertyName.GetHashCode() ^ comparisonOperator.GetHashCode() ^ (propertyValue?.GetHashCode() ?? 0);
        }

        public static bool operator ==(Condition x, Condition y)
        {
            return x.propertyName == y.propertyName
                && x.comparisonOperator == y.comparisonOperator
                && x.propertyValue == y.propertyValue;
        }

        public static bool operator !=(Condition x, Condition y)
        {
            return !(x == y);
        }

        [JsonIgnore]
        public bool IsColorProperty => propertyName == PropertyName.Color;

        [JsonConverter(typeof(StringEnumConverter))]
        public PropertyName Name => propertyName;

        [JsonProperty(PropertyName = "OP")]
        public ComparisonOperator Operator => comparisonOperator;

        public string Value => propertyValue;

        [JsonIgnore]
        public string OperatorText => OperatorStrings[(int)comparisonOperator];

        public static List<string> OperatorStrings = new List<string>() { "=", "≠" };
    }
}
