namespace OMS.Shared.Common.Enums
{
    public enum OrderDirection
    {
        /// <summary>
        /// Ascending is 0, so an unset direction sorts ascending.
        /// </summary>
        Ascending = 0,
        Descending = 1,

        // Read by the code, not declared in the first commit: values continue after the highest.
        Asc = 2,
        Desc = 3,
        DESC = Desc,
    }
}
