// Stand-in for the native translation library's reader (Dynamo.Proxy.FileLoader). It reads ASCII
// DXF, the text form of the formats the library accepts; any other file does not load.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Dynamo.Proxy
{
    public class ImportedObjectList
    {
        internal readonly List<ImportedObject> Items = new List<ImportedObject>();

        public int Count() => Items.Count;
        public ImportedObject GetItem(int index) => Items[index];
    }

    public class FileLoader : IDisposable
    {
        static readonly Dictionary<string, double> MetersPerUnit = new Dictionary<string, double>
        {
            ["kUnitType_Inch"] = 0.0254, ["kUnitType_Foot"] = 0.3048, ["kUnitType_MilliMeter"] = 0.001,
            ["kUnitType_CentiMeter"] = 0.01, ["kUnitType_Meter"] = 1,
        };

        /// <summary>
        /// The units of $INSUNITS 0 to 6; null where the file is not scaled.
        /// </summary>
        static readonly string[] InsUnits = { null, "kUnitType_Inch", "kUnitType_Foot", null, "kUnitType_MilliMeter", "kUnitType_CentiMeter", "kUnitType_Meter" };

        /// <summary>
        /// The colours of ACI 1 to 7 as 0xRRGGBB.
        /// </summary>
        static readonly int[] IndexColors = { 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF };

        readonly string filePath;
        readonly string unit;
        readonly ImportedObjectList importedObjects = new ImportedObjectList();

        public FileLoader(string filePath, string unit)
        {
            this.filePath = filePath;
            this.unit = unit;
        }

        public string GetFilePath() => filePath;
        public ImportedObjectList GetImportedObjects() => importedObjects;
        public void Dispose() { }

        /// <summary>
        /// Returns false for a file that is not ASCII DXF: a group code that is not a number, a value
        /// that does not parse, or no EOF at the end.
        /// </summary>
        public bool Load()
        {
            var lines = File.ReadAllLines(filePath);
            var records = new List<Record>();
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                if (!int.TryParse(lines[i], out int code))
                    return false;
                if (code == 0)
                    records.Add(new Record { Type = lines[i + 1].Trim() });
                else if (records.Count > 0)
                    records[^1].Pairs.Add(new KeyValuePair<int, string>(code, lines[i + 1].Trim()));
            }
            if (records.Count == 0 || records[^1].Type != "EOF")
                return false;
            try
            {
                Read(records);
            }
            catch (FormatException)
            {
                importedObjects.Items.Clear();
                return false;
            }
            return true;
        }

        void Read(List<Record> records)
        {
            double scale = 1;
            bool skipBlock = false;
            Record block = null;
            List<ImportedObject> blockItems = null;
            IndexMesh mesh = null;
            var objects = importedObjects.Items;
            var sources = new List<(ImportedObject Item, Record Record)>();
            var layers = new Dictionary<string, Layer>();
            var layerColors = new Dictionary<string, int>();
            var blocks = new Dictionary<string, (string Id, DoubleVector BasePoint)>();
            var instances = new List<(Instance Item, Record Record)>();

            void Add(ImportedObject item, Record source)
            {
                item.Id = source.Get(5) ?? "_" + objects.Count;
                item.IsDefinition = blockItems != null;
                blockItems?.Add(item);
                objects.Add(item);
                sources.Add((item, source));
            }

            foreach (var record in records)
            {
                if (skipBlock && record.Type != "ENDBLK")
                    continue;
                switch (record.Type)
                {
                    case "SECTION":
                        int at = record.Pairs.FindIndex(pair => pair.Key == 9 && pair.Value == "$INSUNITS");
                        var fileUnit = at < 0 ? null : InsUnits.ElementAtOrDefault(int.Parse(record.Pairs[at + 1].Value));
                        if (fileUnit != null)
                            scale = MetersPerUnit[fileUnit] / MetersPerUnit[unit];
                        break;
                    case "LAYER":
                        // The description is the last string of the layer's AcAecLayerStandard XDATA.
                        var layer = new Layer { Label = record.Get(2), Description = string.Empty };
                        string application = null;
                        foreach (var pair in record.Pairs)
                        {
                            if (pair.Key == 1001)
                                application = pair.Value;
                            else if (pair.Key == 1000 && application == "AcAecLayerStandard")
                                layer.Description = pair.Value;
                        }
                        layers[layer.Label] = layer;
                        layerColors[layer.Label] = ColorOf(record) ?? 0xFFFFFF;
                        Add(layer, record);
                        break;
                    case "BLOCK":
                        block = record;
                        blockItems = new List<ImportedObject>();
                        skipBlock = record.Get(2).StartsWith("*");
                        break;
                    case "ENDBLK":
                        if (!skipBlock)
                        {
                            Component component = blockItems.Any(item => item is Instance) ? new Assembly() : new Part();
                            component.Label = block.Get(2);
                            component.ChildIds.AddRange(blockItems.Select(item => item.Id));
                            Add(component, block);
                            blocks[component.Label] = (component.Id, block.Point(10, scale));
                        }
                        skipBlock = false;
                        blockItems = null;
                        break;
                    case "POINT":
                        Add(new Point { Vertices = record.Point(10, scale) }, record);
                        break;
                    case "LINE":
                        var line = new Curve();
                        line.Vertices.Add(record.Point(10, scale));
                        line.Vertices.Add(record.Point(11, scale));
                        Add(line, record);
                        break;
                    case "LWPOLYLINE":
                        var polyline = new Curve { Closed = (record.Int(70) & 1) != 0 };
                        foreach (var pair in record.Pairs)
                        {
                            if (pair.Key == 10)
                                polyline.Vertices.Add(new DoubleVector { Record.Parse(pair.Value) * scale, 0, record.Number(38) * scale });
                            else if (pair.Key == 20)
                                polyline.Vertices[^1][1] = Record.Parse(pair.Value) * scale;
                        }
                        Add(polyline, record);
                        break;
                    case "3DFACE":
                        var face = new Brep();
                        foreach (var corner in new[] { 10, 11, 12, 13 }.Where(code => record.Get(code) != null).Select(code => record.Point(code, scale)))
                        {
                            if (!face.Corners.Any(known => known.SequenceEqual(corner)))
                                face.Corners.Add(corner);
                        }
                        Add(face, record);
                        break;
                    case "POLYLINE":
                        // Only a polyface mesh is read; its VERTEX records follow up to SEQEND.
                        mesh = (record.Int(70) & 64) != 0 ? new IndexMesh() : null;
                        if (mesh != null)
                            Add(mesh, record);
                        break;
                    case "VERTEX":
                        if (mesh != null && (record.Int(70) & 64) != 0)
                            mesh.Vertices.Add(record.Point(10, scale));
                        else if (mesh != null && record.Int(70) == 128)
                            mesh.Facets.Add(new[] { 71, 72, 73, 74 }.Select(code => Math.Abs(record.Int(code)))
                                .Where(number => number != 0).Select(number => (uint)number - 1).ToList());
                        break;
                    case "INSERT":
                        var instance = new Instance();
                        instance.Properties[PropertyName.InstanceDefLabel] = new List<string> { record.Get(2) };
                        instances.Add((instance, record));
                        Add(instance, record);
                        break;
                }
            }

            // An insert maps its block's base point onto the insertion point, scaled, then rotated
            // about Z.
            foreach (var (instance, record) in instances)
            {
                // An insert of a block that is not read (an anonymous one) places nothing.
                blocks.TryGetValue(record.Get(2), out var definition);
                var basePoint = definition.BasePoint ?? new DoubleVector { 0, 0, 0 };
                var at = record.Point(10, scale);
                double angle = record.Number(50) * Math.PI / 180, cos = Math.Cos(angle), sin = Math.Sin(angle);
                double scaleX = record.Number(41, 1), scaleY = record.Number(42, 1), scaleZ = record.Number(43, 1);
                var transform = new DoubleVector { cos * scaleX, -sin * scaleY, 0, 0, sin * scaleX, cos * scaleY, 0, 0, 0, 0, scaleZ, 0 };
                for (int row = 0; row < 12; row += 4)
                {
                    transform[row + 3] = at[row / 4] - transform[row] * basePoint[0] - transform[row + 1] * basePoint[1] - transform[row + 2] * basePoint[2];
                }
                instance.ChildId = definition.Id ?? string.Empty;
                instance.Transform = transform;
            }

            // Each object takes its own colour, else its layer's; each distinct colour makes one
            // render style.
            var styles = new Dictionary<int, RenderStyle>();
            foreach (var (item, record) in sources)
            {
                int color = ColorOf(record) ?? layerColors.GetValueOrDefault(record.Get(8) ?? "0", 0xFFFFFF);
                if (!styles.TryGetValue(color, out var style))
                {
                    styles[color] = style = new RenderStyle { Id = "_" + objects.Count, DiffuseColor = 0xFF000000 | (uint)color };
                    objects.Add(style);
                }
                item.Properties[PropertyName.Color] = new List<string> { $"{color >> 16},{(color >> 8) & 0xFF},{color & 0xFF}" };
                item.StyleIds.Add(style.Id);
                if (layers.TryGetValue(record.Get(8) ?? string.Empty, out var layer))
                    layer.ItemIds.Add(item.Id);
            }
        }

        /// <summary>
        /// True colour (420), else ACI 1 to 7 (62); null for BYLAYER and any other index.
        /// </summary>
        static int? ColorOf(Record record)
        {
            if (record.Get(420) != null)
                return record.Int(420) & 0xFFFFFF;
            // The DXF standard defines colour indices up to 255, but this stub maps only 1 to 7.
            // Any other index, as well as 0 and 256, gives null, so the object takes its layer's
            // colour, or white for a layer.
            int index = Math.Abs(record.Int(62));
            return index >= 1 && index <= 7 ? IndexColors[index - 1] : (int?)null;
        }

        /// <summary>
        /// One DXF record: the value of its group code 0 and the pairs that follow it.
        /// </summary>
        sealed class Record
        {
            internal string Type;
            internal readonly List<KeyValuePair<int, string>> Pairs = new List<KeyValuePair<int, string>>();

            internal static double Parse(string value) => double.Parse(value, CultureInfo.InvariantCulture);
            internal string Get(int code) => Pairs.Find(pair => pair.Key == code).Value;
            internal double Number(int code, double fallback = 0) => Get(code) is string value ? Parse(value) : fallback;
            internal int Int(int code) => (int)Number(code);

            internal DoubleVector Point(int code, double scale)
            {
                return new DoubleVector { Number(code) * scale, Number(code + 10) * scale, Number(code + 20) * scale };
            }
        }
    }
}
