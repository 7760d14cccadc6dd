// Stand-in for the host's colours (DSCore.Color).
namespace DSCore
{
    public class Color
    {
        public int Alpha { get; private set; }
        public int Red { get; private set; }
        public int Green { get; private set; }
        public int Blue { get; private set; }

        public static Color ByARGB(int a, int r, int g, int b)
        {
            return new Color { Alpha = a, Red = r, Green = g, Blue = b };
        }

        public override string ToString()
        {
            return $"Color(Alpha = {Alpha}, Red = {Red}, Green = {Green}, Blue = {Blue})";
        }
    }
}
