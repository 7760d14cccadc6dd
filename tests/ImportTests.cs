/*
 * Checks how the sample DXF is read into objects, and that import failures raise specific
 * exception types and messages. The first test looks up each object by its Id and checks layers,
 * render styles, points, curves, faces, meshes and block instances. It also checks how colours are
 * resolved from an object's own ACI colour, its layer and a true colour, and that block
 * definitions appear only when asked for. The failure test builds altered copies of the sample
 * with CopyOfSample and checks how each one is rejected.
 */
using System;
using System.IO;
using System.Linq;
using Dynamo.Proxy;
using Dynamo.Translation.Base;
using Xunit;

using Layer = Dynamo.Translation.Base.Layer;

namespace Dynamo.Translation.Base.Tests
{
    public class ImportTests
    {
        internal static readonly string Sample = Path.Combine(AppContext.BaseDirectory, "sample.dxf");

        /// <summary>
        /// Writes a copy of the sample, with one piece of its text replaced, to a new folder.
        /// </summary>
        internal static string CopyOfSample(string text, string replacement, string fileName = "copy.dxf")
        {
            // Each copy gets its own temporary folder, so the same file name can be reused across
            // tests without clashing.
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, fileName);
            // Replace changes every occurrence. Passing the same text as both arguments gives an
            // unchanged copy, which lets a test vary only the file name or location.
            File.WriteAllText(path, File.ReadAllText(Sample).Replace(text, replacement));
            return path;
        }

        [Fact]
        public void ImportListsEachKindWithIdsColoursAndProperties()
        {
            using var cad = CAD.Import(Sample);
            Assert.Equal("CAD(\"sample.dxf\", Object Count = 16)", cad.ToString());
            // Passing false leaves out block definitions and their entities, as the later
            // assertions show.
            var objects = cad.GetObjects(false).ToDictionary(o => o.Id);

            var walls = (Layer)objects["11"];
            Assert.Equal(("Walls", "Exterior walls"), (walls.Label, walls.Description));
            Assert.Equal(new[] { "21", "41" }, walls.ItemIds);
            // The layer's single style Id is looked up in the same dictionary. Its colour is
            // opaque red, with alpha 255, red 255, green 0 and blue 0.
            var red = ((RenderStyle)objects[walls.StyleIds.Single()]).DiffuseColor;
            Assert.Equal((255, 255, 0, 0), (red.Alpha, red.Red, red.Green, red.Blue));
            // PointVertices is a flat coordinate array, so this is one point at 5, 6, 7.
            Assert.Equal(new[] { 5.0, 6, 7 }, ((Points)objects["40"]).PointVertices);
            Assert.Equal(3, ((Curves)objects["42"]).CurveArrayLength);
            Assert.Equal("Face(ID = 43, Sub Type = Planar)", objects["43"].ToString());
            Assert.Equal("Mesh(ID = 44)", objects["44"].ToString());
            var bay = (Instance)objects["45"];
            Assert.Equal("30", bay.ChildId);
            // Read as three rows of four, this is an identity rotation with an offset of 100, 50,
            // 0.
            Assert.Equal(new[] { 1.0, 0, 0, 100, 0, 1, 0, 50, 0, 0, 1, 0 }, bay.Transform);

            // Own ACI colour, the layer's colour and a true colour.
            Assert.Equal(new[] { "0,255,0" }, objects["40"].GetPropertyValues(PropertyName.Color));
            // Object 41 has no colour of its own here, so it takes red from the Walls layer.
            Assert.True(objects["41"].HasPropertyValue(PropertyName.Color, "255,0,0"));
            Assert.Equal("51,102,204", objects["42"].GetProperties()[PropertyName.Color].Single());
            Assert.True(bay.HasPropertyValue(PropertyName.InstanceDefLabel, "Bay"));
            Assert.False(objects["40"].HasProperty(PropertyName.InstanceDefLabel));

            // Block definitions and their entities come only with definitions included.
            Assert.DoesNotContain("20", objects.Keys);
            var definitions = cad.GetObjects(true).Where(o => o.IsDefinition).ToDictionary(o => o.Id);
            // Definitions include the block Part 20, the assembly 30 that instance 45 points to,
            // and their entities.
            Assert.Equal(new[] { "20", "21", "30", "31", "32" }, definitions.Keys.OrderBy(id => id));
            Assert.IsType<Part>(definitions["20"]);
            Assert.Equal(new[] { "31", "32" }, ((Assembly)definitions["30"]).GetChildIds());
        }

        [Fact]
        public void ImportFailuresThrowTheirOwnMessages()
        {
            // An empty path returns null instead of throwing.
            Assert.Null(CAD.Import(""));
            var missing = Path.Combine(Path.GetTempPath(), "missing.dxf");
            Assert.Equal("File is missing and can not be found", Assert.Throws<FileNotFoundException>(() => CAD.Import(missing)).Message);
            // The relative name is rejected even though sample.dxf exists in the test output
            // folder.
            Assert.Equal("Filepath is incomplete", Assert.Throws<IOException>(() => CAD.Import("sample.dxf")).Message);
            // The content is a valid DXF, so only the .txt extension causes the rejection.
            var text = CopyOfSample("EOF", "EOF", "drawing.txt");
            Assert.Equal("This operation is not supported for files with this extension", Assert.Throws<FileLoadException>(() => CAD.Import(text)).Message);
            // The .dwg extension is accepted, but the altered start of the content leaves a file
            // that cannot be loaded.
            var binary = CopyOfSample("0\nSECTION", "AC1032\0\u0001", "drawing.dwg");
            Assert.Equal("File is invalid and cannot be loaded", Assert.Throws<FileLoadException>(() => CAD.Import(binary)).Message);
            var held = CopyOfSample("EOF", "EOF");
            // FileShare.None holds the file exclusively until the using block ends, so Import
            // cannot open it during the assertion.
            using (File.Open(held, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                Assert.Equal("File is already open and cannot be loaded", Assert.Throws<IOException>(() => CAD.Import(held)).Message);
            }
        }
    }
}
