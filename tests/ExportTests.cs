/*
 * Checks that geometry exported to DXF reads back the same, and that export rejects bad paths with
 * the same exceptions and messages as import. The round trip imports the sample, converts it to
 * geometry, and exports it into a new temporary folder. It then imports that file again and
 * compares the two sets of geometry by their text. The failure test passes an empty geometry
 * array, so only the path decides each outcome.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using Xunit;

namespace Dynamo.Translation.Base.Tests
{
    public class ExportTests
    {
        [Fact]
        public void ExportedGeometryReadsBackTheSame()
        {
            using var cad = CAD.Import(ImportTests.Sample);
            var geometry = CAD.ConvertToGeometries(cad).OfType<Geometry>().ToArray();
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "exported.dxf");
            Assert.Equal(path, CAD.Export(path, geometry));
            using var exported = CAD.Import(path);
            // Both sides are sorted ordinally, so the comparison ignores the order in which
            // objects come back from the exported file.
            Assert.Equal(geometry.Select(g => g.ToString()).OrderBy(text => text, StringComparer.Ordinal),
                CAD.ConvertToGeometries(exported).Select(g => g.ToString()).OrderBy(text => text, StringComparer.Ordinal));
        }

        [Fact]
        public void ExportFailuresThrowTheirOwnMessages()
        {
            var geometry = new Geometry[0];
            Assert.Equal("File is missing and can not be found", Assert.Throws<FileNotFoundException>(() => CAD.Export("", geometry)).Message);
            // A bare file name with no folder is rejected as incomplete, even though the extension
            // is valid.
            Assert.Equal("Filepath is incomplete", Assert.Throws<IOException>(() => CAD.Export("exported.dxf", geometry)).Message);
            var text = Path.Combine(Path.GetTempPath(), "exported.txt");
            Assert.Equal("This operation is not supported for files with this extension", Assert.Throws<FileLoadException>(() => CAD.Export(text, geometry)).Message);
            // The GUID folder is never created, so the directory does not exist and the writer
            // cannot reach it.
            var nowhere = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "exported.dxf");
            Assert.Equal("File writer is unable to find specified file directory", Assert.Throws<UnauthorizedAccessException>(() => CAD.Export(nowhere, geometry)).Message);
        }
    }
}
