namespace OMS.ViewModels.PurchaseOrder.Edit
{
    /// <summary>
    /// One grade of the order's value-grade columns as the grade list shows it, made by
    /// <see cref="PurchaseOrderViewModel.GetGradesDataSource"/>.
    /// </summary>
    public class ItemPurchaseOrderGradeViewModel
    {
        public string Grade { get; set; }

        public long GradeItemId { get; set; }

        public bool IsCurrent { get; set; }

        public long? GradeTypeId { get; set; }

        public ValueFileTypeAsApiResultModel ValuesFileTypeModel { get; set; }
    }

    /// <summary>
    /// The names of a value-grade column's cells: the grade's value and its file type.
    /// </summary>
    public class ValueGradeItemShortModel
    {
        public string GradeValue { get; set; }

        public ValueFileTypeAsApiResultModel ValuesFileType { get; set; }
    }

    /// <summary>
    /// The file type of a grade's values, as a value-grade column's cell holds it.
    /// </summary>
    public class ValueFileTypeAsApiResultModel
    {
    }
}
