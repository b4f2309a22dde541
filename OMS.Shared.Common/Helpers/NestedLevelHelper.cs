/*
 * Returns the last "/"-separated segment, so "a/b/c" gives "c" and "a/b/" gives an empty string.
 */
using System.Linq;

namespace OMS.Shared.Common.Helpers
{
    public static class NestedLevelHelper
    {
        public static string TakeChild(string tree)
        {
            if (string.IsNullOrEmpty(tree))
            {
                return tree;
            }

            return tree.Split('/').Last();
        }
    }
}
