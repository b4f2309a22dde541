/*
 * Builds a string of one character repeated a given number of times.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace xCore;

public static class xStrings
{
    // Visual Basic の Strings.
    public static string Repeat(char ch, int number)
    {
        // Negative counts clamp to zero and give an empty string.
        return new string(ch, Math.Max(number, 0));
    }
}
