/*
 * A DataGrid text column that carries a numeric Id and starts with a minimum width of 50.
 */
using System.Windows.Controls;

namespace OMS.View.Core.Controls
{
    #region

    

    #endregion

    public class IdentityDataGridColumn : DataGridTextColumn
    {
        #region Constructors

        public IdentityDataGridColumn()
        {
            MinWidth = 50;
        }

        #endregion

        #region Public Properties

        public long Id { get; set; }

        #endregion
    }
}
