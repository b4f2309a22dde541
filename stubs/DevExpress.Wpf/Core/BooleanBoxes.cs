// Stand-in for DevExpress WPF core (DevExpress.Xpf.Core.Internal): shared boxed booleans for dependency property
// values, written from the callers in this repository.
namespace DevExpress.Xpf.Core.Internal
{
    public static class BooleanBoxes
    {
        private static readonly object TrueBox = true;
        private static readonly object FalseBox = false;

        public static object Box(bool value) => value ? TrueBox : FalseBox;
    }
}
