// Stand-in for DevExpress.XtraPrinting.BarCode (DevExpress is not served by any registry); written from the callers.
// Symbology settings only; nothing is drawn.
namespace DevExpress.XtraPrinting.BarCode
{
    public enum Code128Charset { CharsetAuto = 0, CharsetA = 1, CharsetB = 2, CharsetC = 3 }
    public enum QRCodeErrorCorrectionLevel { L = 0, M = 1, Q = 2, H = 3 }
    public enum QRCodeCompactionMode { AlphaNumeric = 0, Byte = 1, Numeric = 2 }
    public enum BarCodeSymbology { Code128 = 0, QRCode = 1, Code39 = 2, EAN13 = 3, UPCA = 4, DataMatrix = 5, PDF417 = 6, EAN128 = 7 }

    public abstract class BarCodeGeneratorBase : ICloneable
    {
        public abstract BarCodeSymbology SymbologyCode { get; }
        public bool CalcCheckSum { get; set; } = true;
        public object Clone() => MemberwiseClone();
    }

    public class Code128Generator : BarCodeGeneratorBase
    {
        public override BarCodeSymbology SymbologyCode => BarCodeSymbology.Code128;
        public Code128Charset CharacterSet { get; set; }
        public bool AddLeadingZero { get; set; }
    }

    public class Code39Generator : BarCodeGeneratorBase
    {
        public override BarCodeSymbology SymbologyCode => BarCodeSymbology.Code39;
        public float WideNarrowRatio { get; set; } = 3f;
    }

    public class EAN128Generator : Code128Generator
    {
        public override BarCodeSymbology SymbologyCode => BarCodeSymbology.EAN128;
        public string FNC1Substitute { get; set; }
        public bool HumanReadableText { get; set; }
    }

    public class QRCodeGenerator : BarCodeGeneratorBase
    {
        public override BarCodeSymbology SymbologyCode => BarCodeSymbology.QRCode;
        public QRCodeErrorCorrectionLevel ErrorCorrectionLevel { get; set; }
        public QRCodeCompactionMode CompactionMode { get; set; }
        public int Version { get; set; }
    }

    public class DataMatrixGenerator : BarCodeGeneratorBase
    {
        public override BarCodeSymbology SymbologyCode => BarCodeSymbology.DataMatrix;
    }

    public class EAN13Generator : BarCodeGeneratorBase
    {
        public override BarCodeSymbology SymbologyCode => BarCodeSymbology.EAN13;
    }

    public class UPCAGenerator : BarCodeGeneratorBase
    {
        public override BarCodeSymbology SymbologyCode => BarCodeSymbology.UPCA;
    }

    public class PDF417Generator : BarCodeGeneratorBase
    {
        public override BarCodeSymbology SymbologyCode => BarCodeSymbology.PDF417;
    }
}
