using System;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using Dynamo.Translation.Base;

using PropertyName = Dynamo.Proxy.PropertyName;

namespace Example
{
    /// <summary>
    /// Does the host's part: imports the DXF file named first on the command line, prints the CAD,
    /// each object and its geometry, filters and selects objects as the host's nodes do, and
    /// exports the geometry to the file named second.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var cad = CAD.Import(args[0]);
            Print(cad);

            // One colour, one block name and two ids of the file's own drawn objects.
            var drawn = cad.GetObjects(false).Where(o => !(o is Layer || o is RenderStyle)).ToList();
            var color = drawn.First().GetPropertyValues(PropertyName.Color).First();
            var blockName = drawn.SelectMany(o => o.GetPropertyValues(PropertyName.InstanceDefLabel)).FirstOrDefault();
            var ids = drawn.Take(2).Select(o => o.Id).ToList();
            var isEqualTo = new[] { (int)ComparisonOperator.IsEqualTo };
            Console.WriteLine($"Filtered by Color = {color}:");
            Print(ObjectSelectorCore.FilterByConditions(cad, new[] { (int)PropertyName.Color }, isEqualTo, new[] { color }));
            Console.WriteLine($"Filtered by InstanceDefLabel = {blockName}:");
            Print(ObjectSelectorCore.FilterByConditions(cad, new[] { (int)PropertyName.InstanceDefLabel }, isEqualTo, new[] { blockName }));
            Console.WriteLine($"Selected {string.Join(", ", ids)}:");
            Print(ObjectSelectorCore.ImportFromObjectIds(cad, ids));
            if (args.Length > 1)
                Console.WriteLine($"Exported to {CAD.Export(args[1], CAD.ConvertToGeometries(cad).OfType<Geometry>().ToArray())}");
        }

        /// <summary>
        /// Prints the CAD, each object with its details and properties, then its geometry.
        /// </summary>
        static void Print(CAD cad)
        {
            Console.WriteLine(cad);
            foreach (var importedObject in cad.GetObjects(true))
            {
                var properties = importedObject.GetProperties().Select(p => $"{p.Key} = {string.Join(", ", p.Value)}");
                var details = importedObject switch
                {
                    Layer layer => $" Description = {layer.Description}, ItemIds = [{string.Join(", ", layer.ItemIds)}], StyleIds = [{string.Join(", ", layer.StyleIds)}]",
                    Curves curves => $" CurveArrayLength = {curves.CurveArrayLength}",
                    Instance instance => $" ChildId = {instance.ChildId}, Transform = [{string.Join(", ", instance.Transform)}]",
                    _ => string.Empty,
                };
                Console.WriteLine($"{(importedObject.IsDefinition ? "  definition " : "  ")}{importedObject}{details} {string.Join("; ", properties)}");
            }
            Console.WriteLine("Geometry:");
            foreach (var geometry in CAD.ConvertToGeometries(cad))
                Console.WriteLine($"  {geometry}");
        }
    }
}
