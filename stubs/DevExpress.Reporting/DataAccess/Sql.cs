// Stand-in for DevExpress.DataAccess.Sql (DevExpress is not served by any registry); written from callers.
namespace DevExpress.DataAccess.Sql
{
    public class SqlDataSource : System.ComponentModel.Component
    {
        public string Name { get; set; }
        public string ConnectionName { get; set; }
    }
}
