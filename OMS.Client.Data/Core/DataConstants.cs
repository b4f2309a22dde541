/*
 * Shared limits for page size, insert and IN-clause batching, and import batches. They are static
 * fields rather than constants, so they can be changed at run time.
 */
namespace OMS.Client.Data.Core;

public static class DataConstants
{
    public static int Take = 50;

    public static int MaxInsertClauseQty = 1000;

    public static int MaxInClauseQty = 2000;

    public static int MaxWhereInClauseQty = 10000;

    public static int ImportCheckBatchSize = 2000;

    public static int ImportSaveBatchSize = 100;
}
