using System.Runtime.CompilerServices;
using System.Web;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;
using SkiaSharp;

namespace xCore
{
    public static partial class solvodexExtensions
    {
    }
}
