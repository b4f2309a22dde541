namespace OMS.Models.Shared.PurchaseOrder.Motion;

// The quantities the server reports per item matrix (an item's size/colour combination) while it
// moves quantities between orders after a save.

/// <summary>
/// The quantity of one item matrix; a negative amount means the matrix is short.
/// </summary>
public class MatrixQuantityDto
{
    public string TextMatrix { get; set; }
    public string Description { get; set; }
    public decimal Amount { get; set; }
}

/// <summary>
/// Matrix quantities; two lists add up to one list holding the rows of both.
/// </summary>
public class MatrixQuantityList : List<MatrixQuantityDto>
{
    public MatrixQuantityList()
    {
    }

    public MatrixQuantityList(IEnumerable<MatrixQuantityDto> items) : base(items ?? Enumerable.Empty<MatrixQuantityDto>())
    {
    }

    public static MatrixQuantityList operator +(MatrixQuantityList left, MatrixQuantityList right)
    {
        var result = new MatrixQuantityList(left);
        result.AddRange(right ?? new MatrixQuantityList());
        return result;
    }
}

/// <summary>
/// The matrix quantities of one order since a point in time.
/// </summary>
public class PurchaseOrderMatrixQuantityDto
{
    public MatrixQuantityList Total { get; set; } = new();
}

/// <summary>
/// What the server moved for one order under a topic (e.g. quantities moved to purchase orders).
/// </summary>
public class OrderMovedTotalDto
{
    public string Topic { get; set; }
    public long OrderId { get; set; }
    public decimal Qty { get; set; }
    public DateTime MovedAt { get; set; }
    public MatrixQuantityList Matrix { get; set; } = new();
}

/// <summary>
/// The state of the server work started by a save (its motion id): whether it has finished, and
/// what it moved.
/// </summary>
public class PurchaseOrderMotionResultDto
{
    public bool Processed { get; set; }
    public IList<OrderMovedTotalDto> Moved { get; set; } = new List<OrderMovedTotalDto>();
}

/// <summary>
/// Moved matrix quantities of one order.
/// </summary>
public class MovedMatrixTotalDto
{
    public MatrixQuantityList Matrix { get; set; } = new();
}
