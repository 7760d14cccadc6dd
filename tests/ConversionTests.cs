/*
 * Tests that CAD.ConvertToGeometries turns the ImportTests sample into placed geometry by
 * comparing the geometry's text. Each test imports its own CAD with CAD.Import and disposes it by
 * using. The second and third tests import a copy from ImportTests.CopyOfSample with one snippet
 * of the DXF text swapped. Together the tests cover the order and position of top-level objects,
 * the placing of a block's items, scaling by the file's unit and the error for a bad mesh facet.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using Xunit;

namespace Dynamo.Translation.Base.Tests
{
    public class ConversionTests
    {
        [Fact]
        public void ConvertToGeometriesGivesEachTopLevelObjectInPlace()
        {
            using var cad = CAD.Import(ImportTests.Sample);
            var geometry = CAD.ConvertToGeometries(cad).Select(g => g.ToString()).ToList();
            Assert.Equal(10, geometry.Count);
            Assert.Equal("Point(X = 5, Y = 6, Z = 7)", geometry[0]);
            Assert.Equal("Curve(StartPoint = Point(X = 4, Y = 3, Z = 2), EndPoint = Point(X = 0, Y = 0, Z = 2))", geometry[4]);
            Assert.Equal("Solid(Faces = [Point(X = 0, Y = 0, Z = 0), Point(X = 1, Y = 0, Z = 0), Point(X = 0, Y = 1, Z = 0)])", geometry[5]);
            Assert.Equal("Mesh(VertexPositions = [Point(X = 0, Y = 0, Z = 5), Point(X = 2, Y = 0, Z = 5), Point(X = 0, Y = 2, Z = 5)], FaceIndices = [(0, 1, 2)])", geometry[6]);
            // Panel, scaled by 2 and turned 90 degrees about its base point (1, 1) at (10, 0) in Bay,
            // which stands at (100, 50).
            Assert.Equal("Solid(Faces = [Point(X = 110, Y = 50, Z = 0), Point(X = 110, Y = 54, Z = 0), Point(X = 108, Y = 54, Z = 0), Point(X = 108, Y = 50, Z = 0)])", geometry[7]);
            Assert.Equal("Mesh(VertexPositions = [Point(X = 100, Y = 50, Z = 0), Point(X = 101, Y = 50, Z = 0), Point(X = 101, Y = 51, Z = 0), Point(X = 100, Y = 51, Z = 0)], FaceIndices = [(0, 1, 2, 3), (0, 2, 3)])", geometry[8]);
            Assert.Equal("Solid(Faces = [Point(X = 0, Y = 20, Z = 0), Point(X = 2, Y = 20, Z = 0), Point(X = 2, Y = 21, Z = 0), Point(X = 0, Y = 21, Z = 0)])", geometry[9]);

            // A block's own geometry is placed by its items' transforms alone.
            var bay = (Component)cad.GetObjects(true).Single(o => o.Label == "Bay");
            var items = bay.ToGeometry(cad).ToList();
            // Bay's own items lie 100 short in X and 50 short in Y of geometry[7], because Bay's
            // insert at (100, 50) is not applied here: 110 - 100 = 10 and 54 - 50 = 4.
            Assert.StartsWith("Solid(Faces = [Point(X = 10, Y = 0, Z = 0), Point(X = 10, Y = 4, Z = 0), Point(X = 8, Y = 4", items[0].ToString());
            Assert.Equal("Point(X = 1, Y = 1, Z = 0)", ((Mesh)items[1]).VertexPositions[2].ToString());
        }

        [Fact]
        public void CoordinatesAreScaledFromTheFileUnitToTheLoaderUnit()
        {
            // With $INSUNITS 4 (millimetres) in place of 5 (centimetres), every coordinate comes
            // out a tenth of the first test's: point 5 gives 0.5 and corner 101 gives 10.1.
            using var cad = CAD.Import(ImportTests.CopyOfSample("$INSUNITS\n70\n5", "$INSUNITS\n70\n4"));
            var geometry = CAD.ConvertToGeometries(cad).ToList();
            var point = (Point)geometry[0];
            var corner = ((Mesh)geometry[8]).VertexPositions[2];
            // Rounding to nine places absorbs the floating-point error of the 0.001 / 0.01 scale.
            Assert.Equal(new[] { 0.5, 0.6, 0.7, 10.1, 5.1 }, new[] { point.X, point.Y, point.Z, corner.X, corner.Y }.Select(v => Math.Round(v, 9)));
        }

        [Fact]
        public void AFacetOfOtherThanThreeOrFourVerticesFailsTheMesh()
        {
            // Dropping the group 73 just before SEQEND leaves that facet record with only two
            // vertex numbers.
            using var cad = CAD.Import(ImportTests.CopyOfSample("73\n3\n0\nSEQEND", "0\nSEQEND"));
            // The import itself still succeeds; the failure only surfaces from
            // ConvertToGeometries.
            var error = Assert.Throws<InvalidDataException>(() => CAD.ConvertToGeometries(cad));
            Assert.Equal("One or more 'Mesh' objects not included as failed to convert", error.Message);
        }
    }
}
