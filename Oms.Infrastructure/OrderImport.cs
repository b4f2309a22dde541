/*
 * Turns an .xlsx file or delimited text into validated order lines. Read loads the first
 * worksheet, or parses CSV or TSV text, into an ImportTable with a header row. Guess proposes a
 * ColumnMapping from those headers. ConvertRows applies the mapping and either returns every row
 * as an OrderLine or throws on the first bad row, so nothing is imported partially.
 */
using System.Globalization;
using ClosedXML.Excel;
using Oms.Domain;

namespace Oms.Infrastructure;

public sealed record ImportTable(string[] Headers, IReadOnlyList<string[]> Rows);
/// <summary>
/// Each value is a zero-based column index; -1 means unmapped, and ConvertRows reads an unmapped
/// column as empty text.
/// </summary>
public sealed record ColumnMapping(int OrderId,int Sku,int Quantity,int Courier=-1,int LineId=-1,int Status=-1,int Date=-1);

public static class OrderImport
{
    public static ImportTable Read(string path)
    {
        if(new FileInfo(path).Length>52_428_800)throw new ArgumentException("Import files must be under 50 MB.");
        if(Path.GetExtension(path).Equals(".xlsx",StringComparison.OrdinalIgnoreCase))
        {
            using var w=new XLWorkbook(path);
            var r=w.Worksheets.First().RangeUsed()??throw new ArgumentException("Spreadsheet is empty.");
            // 100,001 allows one header row plus 100,000 data rows.
            if(r.RowCount()>100_001||r.ColumnCount()>200)throw new ArgumentException("Import supports up to 100,000 rows and 200 columns.");
            return Table(r.Rows().Select(row=>row.Cells().Select(cell=>cell.GetFormattedString()).ToArray()).ToArray());
        }
        // The separator is a tab if the first line contains a tab, and a comma otherwise.
        var text=File.ReadAllText(path); var delimiter=text.Split('\n',2)[0].Contains('\t')?'\t':',';
        return Table(ParseDelimited(text,delimiter));
    }
    private static ImportTable Table(IReadOnlyList<string[]> rows)
    {
        if(rows.Count<2)throw new ArgumentException("File needs a header and at least one order row.");
        if(rows.Count>100_001||rows[0].Length>200)throw new ArgumentException("Import supports up to 100,000 rows and 200 columns.");
        return new(rows[0].Select(h=>h.Trim().Trim('\uFEFF')).ToArray(),rows.Skip(1).Where(r=>r.Any(v=>!string.IsNullOrWhiteSpace(v))).ToArray());
    }
    public static IReadOnlyList<string[]> ParseDelimited(string text,char delimiter)
    {
        var rows=new List<string[]>();var row=new List<string>();var value=new System.Text.StringBuilder();var quoted=false;
        for(var i=0;i<text.Length;i++)
        {
            var c=text[i];
            // A quote opens a field only at the field's start. Inside quotes, a doubled quote adds
            // one literal quote, so "a""b" reads as a"b. A quote anywhere else outside quotes
            // throws.
            if(c=='"'){ if(quoted && i+1<text.Length&&text[i+1]=='"'){value.Append('"');i++;} else if(quoted||value.Length==0)quoted=!quoted; else throw new ArgumentException("Unexpected quote in import file.");continue;}
            // Outside quotes, CR, LF or CRLF ends the row, and CRLF counts as one break. A blank
            // line gives a row with one empty field, which Table later drops.
            if(!quoted&&(c==delimiter||c=='\n'||c=='\r')){row.Add(value.ToString());value.Clear();if(c!=delimiter){rows.Add(row.ToArray());row.Clear();if(c=='\r'&&i+1<text.Length&&text[i+1]=='\n')i++;}continue;}
            value.Append(c);
        }
        if(quoted)throw new ArgumentException("Import file has an unclosed quoted field.");
        // The last row is added only when it has content, so a trailing newline adds no empty row.
        if(value.Length>0||row.Count>0){row.Add(value.ToString());rows.Add(row.ToArray());}
        return rows;
    }
    public static ColumnMapping Guess(string[] headers)
    {
        // Headers match after normalizing, so "Order ID" and "order-id" both become "orderid". The
        // earliest listed alias that matches a header wins, and no match gives -1. "orderitemid"
        // is listed for both OrderId and LineId.
        static int F(string[] headers,params string[] aliases)=>aliases.Select(a=>Array.FindIndex(headers,h=>Normalize(h)==a)).Where(i=>i>=0).DefaultIfEmpty(-1).First();
        return new(F(headers,"orderid","amazonorderid","suborderid","orderitemid","suborderno"),F(headers,"sku","sellersku","suppliersku","skuid","sellerSKU".ToLowerInvariant()),F(headers,"quantity","qty","quantitypurchased","itemquantity"),F(headers,"courier","courierpartner","logisticspartner","shippingprovider"),F(headers,"orderitemid","orderitemcode","lineid","amazonorderitemid"),F(headers,"status","orderstatus","itemstatus"),F(headers,"orderdate","purchasedate","createdat"));
    }
    public static IReadOnlyList<OrderLine> ConvertRows(ImportTable table,ColumnMapping map)
    {
        if(map.OrderId<0|| map.Sku<0||map.Quantity<0)throw new ArgumentException("Map Order ID, SKU and Quantity columns before importing.");
        var output=new List<OrderLine>();
        var seen=new HashSet<string>(StringComparer.Ordinal);
        for(var n=0;n<table.Rows.Count;n++)
        {
            var row=table.Rows[n];string Get(int index)=>index<0||index>=row.Length?"":row[index].Trim();
            var order=Get(map.OrderId);var sku=Get(map.Sku);var line=Get(map.LineId);
            // NumberStyles.None accepts digits only, so "+3", "1,000" and "2.0" fail. Reported row
            // numbers add 2: one for the header and one for counting from 1.
            if(order.Length<1||order.Length>200||sku.Length<1||sku.Length>200||!int.TryParse(Get(map.Quantity),NumberStyles.None,CultureInfo.InvariantCulture,out var qty)||qty<1||qty>1_000_000)
                throw new ArgumentException($"Row {n+2}: Order ID, SKU and a positive whole quantity are required. Nothing was imported.");
            // The parts are joined with a NUL, so "ab"+"c" and "a"+"bc" give different keys. The
            // comparison is ordinal, so case differences count as distinct.
            if(!seen.Add(order+"\0"+line+"\0"+sku))throw new ArgumentException($"Row {n+2}: duplicate Order ID / Line ID / SKU. Map a unique line ID or remove duplicate rows.");
            output.Add(new OrderLine("",order,line,sku,qty,Get(map.Courier),Get(map.Status),"New",Get(map.Date)));
        }
        return output;
    }
    /// <summary>
    /// Wraps a value in quotes and doubles any inner quotes, which is the form ParseDelimited reads
    /// back.
    /// </summary>
    public static string Csv(string value)=>"\"" + value.Replace("\"","\"\"") + "\"";
    internal static string Normalize(string value)=>new(value.Where(char.IsLetterOrDigit).Select(char.ToLowerInvariant).ToArray());
}
