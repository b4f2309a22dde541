/*
 * Modes a view can be shown in. Default through Page take 0 to 3, and every later member is pinned
 * from 4 up; Select, SelectMode and Selection are three distinct values.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum ViewMode
    {
        Default,
        InnerOrderEdit,
        DetailedPanel,
        Page,
        Edit = 4,
        Modal = 5,
        ListView = 6,
        Select = 7,
        NoSearchPanel = 8,
        SelectMode = 9,
        Selection = 10,
        MultiSelect = 11,
        Embedded = 12,
        View = 13,
        Add = 14,
        Minimal = 15,
        ModalSelector = 16,
        Order = 17,
        Regular = 18,
        ViewFromTransactions = 19,
        List = 20,
        ShowOnly = 21,
        NewNote = 22,
        Readonly = 23,
        Search = 24,
        FromTab = 25,
        EditDrawer = 26,
        Active = 27,
        /// <summary>
        /// 28 is skipped, so QuickView is 29 and Lookup 30.
        /// </summary>
        QuickView = 29,
        Lookup = 30,
    }
}
