/*
 * Orders dot-separated numeric version strings for sorting, through a shared comparer instance or
 * a new one. Compare walks both strings part by part and returns the difference of the first
 * unequal parts. When one version has extra parts after the shared ones, that version is treated
 * as smaller.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;

namespace xCore;

public class VersionComparer : IComparer<string>
{
    private static VersionComparer _Comparer;
    static VersionComparer()
    {
        // The static constructor fills the shared instance before first use, and the setter can
        // replace it for every later caller.
        Comparer = new VersionComparer();
    }

    public VersionComparer()
    {
    }

    public static VersionComparer Comparer
    {
        get { return _Comparer; }
        set { _Comparer = value; }
    }

    public int Compare(string x, string y)
    {
        // 値が同じならば 0
        // x が小さいならば -1
        // y が小さいならば 1
        // を返します

        int result;

        string[] arrayX = x.Split(".");
        string[] arrayY = y.Split(".");

        // The loop runs over x's parts only, so y running out first returns -1: "1.2.3" sorts
        // before "1.2".
        for (int i = 0, loopTo = arrayX.Length - 1; i <= loopTo; i++)
        {
            // ----------------
            // Y の要素数がx 以下
            // ----------------
            if (arrayY.Length <= i)
            {
                result = -1;
                return result;
            }

            // ----------------
            // 値を比べて異なるなら比べて終了
            // ----------------
            if (Conversions.ToInteger(arrayX[i]) != Conversions.ToInteger(arrayY[i]))
            {
                string strX = arrayX[i];
                string strY = arrayY[i];

                // ----------------
                // 最後の要素
                // module+package     で前半と後半判定がある場合
                // branch_name        で始点と終点教習所判定がある場合
                // ----------------
                if (i == (arrayX.Length - 1) && strX.Length >= 2 && strY.Length >= 2)
                {
                    // This branch runs only when x's last part differs and both parts have at
                    // least two characters; then the first two characters are compared first, so
                    // "1.129" against "1.13" gives 12 - 13 = -1 where whole numbers would give
                    // 116.
                    string strXPre = strX.Substring(0, 2);
                    string strYPre = strY.Substring(0, 2);

                    int result2 = Conversions.ToInteger(strXPre) - Conversions.ToInteger(strYPre);

                    if (result2 == 0)               // 前半 2 桁が同じ場合
                    {
                        // With equal two-character prefixes the remainders decide: "1.0312"
                        // against "1.0399" gives 12 - 99 = -87.
                        string strXTgt = strX.Substring(2, strX.Length - 2);
                        string strYTgt = strY.Substring(2, strY.Length - 2);

                        result = Conversions.ToInteger(strXTgt) - Conversions.ToInteger(strYTgt);
                        return result;
                    }
                    else
                    {
                        result = result2;
                        return result;
                    }
                }
                else
                {
                    // Results are raw differences, not only -1, 0 or 1, so callers should test the
                    // sign.
                    result = Conversions.ToInteger(strX) - Conversions.ToInteger(strY);
                    return result;
                }
            }
        }

        // ----------------
        // マッチせず
        // ----------------
        result = arrayY.Length > arrayX.Length ? 1 : 0;

        // All of x's parts matched, so y having more parts makes x larger (1); otherwise the
        // versions are equal.
        return result;
    }
}
