/*
 * Checks how ObjectSelectorCore picks out parts of an imported CAD, and how a Condition converts
 * to and from JSON. ImportFromObjectIds builds a sub-CAD that holds just the requested objects and
 * can be disposed separately from its parent. FilterByConditions takes parallel arrays of
 * property, operator and value as ints and strings, and it works on either a whole CAD or a list
 * of objects.
 */
using System.Collections.Generic;
using System.Linq;
using Dynamo.Proxy;
using Newtonsoft.Json;
using Xunit;

namespace Dynamo.Translation.Base.Tests
{
    public class SelectionTests
    {
        /// <summary>
        /// The selector methods take plain ints, so the enum values are cast once here.
        /// </summary>
        static readonly int Color = (int)PropertyName.Color;
        static readonly int InstanceDefLabel = (int)PropertyName.InstanceDefLabel;
        static readonly int IsEqualTo = (int)ComparisonOperator.IsEqualTo;
        static readonly int IsNotEqualTo = (int)ComparisonOperator.IsNotEqualTo;

        /// <summary>
        /// Sorts Ids so comparisons don't depend on the order of GetObjects.
        /// </summary>
        static string[] Ids(CAD cad) => cad.GetObjects(false).Select(o => o.Id).OrderBy(id => id).ToArray();

        [Fact]
        public void ImportFromObjectIdsGivesJustThoseObjectsAndTheirGeometry()
        {
            using var cad = CAD.Import(ImportTests.Sample);
            var subset = ObjectSelectorCore.ImportFromObjectIds(cad, new[] { "40", "46" });
            Assert.Equal(new[] { "40", "46" }, Ids(subset));
            Assert.Equal(new[] { "Point", "Solid" }, CAD.ConvertToGeometries(subset).Select(g => g.GetType().Name));
            // A null Id list gives back the very same CAD, not a copy.
            Assert.Same(cad, ObjectSelectorCore.ImportFromObjectIds(cad, null));

            // Disposing the subset leaves its parent usable.
            subset.Dispose();
            // The sample still converts to 10 geometries after its subset is gone.
            Assert.Equal(10, CAD.ConvertToGeometries(cad).Count());
        }

        [Fact]
        public void FilterByConditionsKeepsObjectsThatMeetAnyCondition()
        {
            using var cad = CAD.Import(ImportTests.Sample);
            // Layer 11 matches through its own red, and object 41 matches through the colour it
            // takes from that layer.
            Assert.Equal(new[] { "11", "41" }, Ids(ObjectSelectorCore.FilterByConditions(cad, new[] { Color }, new[] { IsEqualTo }, new[] { "255,0,0" })));
            // The conditions are combined with OR. Object 40 matches on green, and 46 matches on
            // the label Panel.
            var either = ObjectSelectorCore.FilterByConditions(cad, new[] { Color, InstanceDefLabel }, new[] { IsEqualTo, IsEqualTo }, new[] { "0,255,0", "Panel" });
            Assert.Equal(new[] { "40", "46" }, Ids(either));

            // Objects without the property are left out even by IsNotEqualTo.
            var objects = cad.GetObjects(false).ToList();
            // Instance 45 fails because its label is Bay. Objects with no label at all are
            // dropped, which leaves only 46.
            var notBay = ObjectSelectorCore.FilterByConditions(objects, new[] { InstanceDefLabel }, new[] { IsNotEqualTo }, new[] { "Bay" });
            Assert.Equal(new[] { "46" }, notBay.Select(o => o.Id));
            // One property with two operators gives mismatched array lengths, and the result is
            // empty.
            Assert.Empty(ObjectSelectorCore.FilterByConditions(objects, new[] { Color }, new[] { IsEqualTo, IsEqualTo }, new[] { "255,0,0" }));
            // With no conditions, the input list itself is returned.
            Assert.Same(objects, ObjectSelectorCore.FilterByConditions(objects, new int[0], new int[0], new string[0]));
        }

        [Fact]
        public void ConditionRoundTripsThroughJson()
        {
            // Name and OP are given as enum member names, not numbers.
            var condition = JsonConvert.DeserializeObject<Condition>("{\"Name\": \"Color\", \"OP\": \"IsNotEqualTo\", \"Value\": \"255,0,0\"}");
            Assert.Equal(new Condition(PropertyName.Color, ComparisonOperator.IsNotEqualTo, "255,0,0"), condition);
            Assert.Equal("≠", condition.OperatorText);
            var json = JsonConvert.SerializeObject(condition);
            // Serialization writes the enum names in Name, OP, Value order with no whitespace.
            Assert.Equal("{\"Name\":\"Color\",\"OP\":\"IsNotEqualTo\",\"Value\":\"255,0,0\"}", json);
            Assert.Equal(condition, JsonConvert.DeserializeObject<Condition>(json));

            // A condition without a value hashes like any other.
            Assert.Contains(default(Condition), new HashSet<Condition> { default(Condition) });
        }
    }
}
