// Stand-in for DevExpress.Utils (DevExpress is not served by any registry); written from the callers.
using System.Drawing;

namespace DevExpress.Utils
{
    public struct PointFloat
    {
        public PointFloat(float x, float y) { X = x; Y = y; }
        public PointFloat(PointF point) { X = point.X; Y = point.Y; }
        public float X { get; set; }
        public float Y { get; set; }
        public static readonly PointFloat Empty = new PointFloat(0, 0);
        public PointF ToPointF() => new PointF(X, Y);
        public override string ToString() => $"{X}, {Y}";
    }

    public enum DefaultBoolean { True = 0, False = 1, Default = 2 }
    public enum HorzAlignment { Default = 0, Near = 1, Center = 2, Far = 3 }
    public enum VertAlignment { Default = 0, Top = 1, Center = 2, Bottom = 3 }

    /// <summary>The types a saved layout may rebuild from its embedded data; any other is refused.</summary>
    public static class DeserializationSettings
    {
        private static readonly HashSet<Type> _trusted = new();

        public static void RegisterTrustedClass(Type type)
        {
            lock (_trusted) _trusted.Add(type);
        }
    }
}
