using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Runtime;
using Dynamo.Proxy;

namespace Dynamo.Translation.Base
{
    [IsVisibleInDynamoLibrary(false)]
    public class ObjectSelectorCore
    {
        private ObjectSelectorCore() { }

        /// <summary>
        /// Import CAD from specified Object IDs.
        /// </summary>
        /// <param name="objectIds">Unique object id's of the CAD to import.</param>
        /// <param name="cad">Loaded CAD to import from.</param>
        /// <returns name="CAD">Imported CAD.</returns>
        public static CAD ImportFromObjectIds([KeepReference] CAD cad, IEnumerable<string> objectIds)
        {
            // Null or empty ids return the input CAD unchanged rather than an empty subset.
            if (cad == null || objectIds == null || !objectIds.Any())
                return cad;
            return cad.GetSubsetCAD(objectIds);
        }

        /// <summary>
        /// Subset of CAD imported where a property value equals or not equals passed value for each CAD object.
        /// </summary>
        /// <param name="cad">Loaded CAD</param>
        /// <param name="names">List of Property Names</param>
        /// <param name="operators">List of comparison operators to define conditions against values.</param>
        /// <param name="values">List of string representations of property valuesto filter from CAD objects.</param>
        /// <returns>Imported CAD</returns>
        public static CAD FilterByConditions([KeepReference] CAD cad, IEnumerable<int> names, IEnumerable<int> operators, IEnumerable<string> values)
        {
            if (cad == null)
                return cad;
            // The objects are filtered by their property conditions, and the CAD is then rebuilt
            // from the ids that passed.
            var filteredObjects = FilterByConditions(cad.FileLoader.GetImportedObjects(false), names, operators, values);
            return cad.GetSubsetCAD(filteredObjects.Select(o => o.Id));
        }

        /// <summary>
        /// Subset of an imported objects where a property value equals or not equals passed value for each imported object.
        /// </summary>
        /// <param name="importedObjects">List of imported objects to filter</param>
        /// <param name="names">List of Property Names</param>
        /// <param name="operators">List of comparison operators to define conditions against values.</param>
        /// <param name="values">List of string representations of property valuesto filter from CAD objects.</param>
        /// <returns>Filtered imported objects</returns>
        public static IEnumerable<ImportedObject> FilterByConditions(IEnumerable<ImportedObject> importedObjects, IEnumerable<int> names, IEnumerable<int> operators, IEnumerable<string> values)
        {
            // Empty input returns an empty set, while an empty name list returns every object
            // unfiltered.
            if (importedObjects == null || !importedObjects.Any())
                return Enumerable.Empty<ImportedObject>();

            if (names == null || !names.Any())
                return importedObjects;
            var namesArr = names.ToArray();
            var operatorsArr = operators.ToArray();
            var valuesArr = values.ToArray();
            // The three lists are matched by position; if their lengths differ, nothing matches
            // and nothing is returned.
            if (namesArr.Length != operatorsArr.Length || operatorsArr.Length != valuesArr.Length)
                return Enumerable.Empty<ImportedObject>();

            List<Condition> conditions = new List<Condition>();
            for (int i = 0; i < namesArr.Length; i++)
            {
                // The integers are cast straight to enum values, and these casts are not
                // range-checked.
                var name = (PropertyName)namesArr[i];
                var oper = (ComparisonOperator)operatorsArr[i];
                conditions.Add(new Condition(name, oper, valuesArr[i]));
            }

            return FilterByConditions(importedObjects, conditions);
        }

        /// <summary>
        /// Conditions are combined with OR, since an object passes if it meets any one of them. The
        /// HashSet removes duplicates when more than one condition matches.
        /// </summary>
        private static IEnumerable<ImportedObject> FilterByConditions(IEnumerable<ImportedObject> source, IEnumerable<Condition> conditions)
        {
            HashSet<ImportedObject> filteredObjects = new HashSet<ImportedObject>();
            foreach (var condition in conditions)
            {
                foreach(var filteredObject in FilterByCondition(source, condition))
                {
                    filteredObjects.Add(filteredObject);
                }
            }
            return filteredObjects;
        }

        private static IEnumerable<ImportedObject> FilterByCondition(IEnumerable<ImportedObject> source, Condition condition)
        {
            List<ImportedObject> filteredObjects = new List<ImportedObject>();
            foreach (var importedObject in source)
            {
                var valuesFromType = importedObject.GetPropertyValues(condition.Name);
                // Objects that have no value for the property never match, not even for
                // IsNotEqualTo.
                if (valuesFromType.Any())
                {
                    bool foundOne = false;
                    switch (condition.Operator)
                    {
                        case ComparisonOperator.IsEqualTo:
                            if (valuesFromType.Any(v => v.Equals(condition.Value))) 
                                foundOne = true;
                            break;
                        case ComparisonOperator.IsNotEqualTo:
                            // With several values, one differing value is enough to match. For
                            // example, values A and B compared against A still match.
                            if (valuesFromType.Any(v => !v.Equals(condition.Value))) 
                                foundOne = true;
                            break;
                        // Any other operator value matches nothing.
                        default:
                            break;
                    }
                    if (foundOne)
                    {
                        filteredObjects.Add(importedObject);
                    }
                }
            }
            return filteredObjects;
        }
    }
}
