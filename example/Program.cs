using System;
using System.Linq;
using Dynamo.Translation.Base;

namespace Example
{
    /// <summary>
    /// Does the host's part: imports the DXF file named first on the command line and prints the
    /// CAD and each object.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var cad = CAD.Import(args[0]);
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
