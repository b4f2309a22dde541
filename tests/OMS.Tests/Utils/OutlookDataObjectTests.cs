using System.IO;
using System.Text;
using OMS.Utils.DragAndDrop;
using Xunit;

namespace OMS.Tests.Utils;

/// <summary>
/// Dropping Outlook items: the attachment names come from the file group descriptor buffer, one
/// FILEDESCRIPTOR (72 bytes, then a MAX_PATH name) per item after a 4-byte count.
/// </summary>
public class OutlookDataObjectTests
{
    private static MemoryStream Descriptor(bool unicode, int declaredCount, params string[] names)
    {
        var charSize = unicode ? 2 : 1;
        var size = 72 + 260 * charSize;
        var buffer = new byte[4 + size * names.Length];
        System.BitConverter.GetBytes(declaredCount).CopyTo(buffer, 0);
        for (var i = 0; i < names.Length; i++)
        {
            var encoded = unicode ? Encoding.Unicode.GetBytes(names[i]) : Encoding.ASCII.GetBytes(names[i]);
            encoded.CopyTo(buffer, 4 + i * size + 72);
        }
        return new MemoryStream(buffer);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Descriptor_gives_each_item_name_up_to_its_nul(bool unicode)
    {
        var names = OutlookDataObject.ReadFileGroupDescriptor(Descriptor(unicode, 2, "Invoice 42.pdf", "Re order.msg"), unicode);

        Assert.Equal(new[] { "Invoice 42.pdf", "Re order.msg" }, names);
    }

    [Fact]
    public void Descriptor_shorter_than_its_count_is_rejected()
    {
        Assert.Throws<InvalidDataException>(() =>
            OutlookDataObject.ReadFileGroupDescriptor(Descriptor(true, 3, "a.txt"), true));
    }
}
