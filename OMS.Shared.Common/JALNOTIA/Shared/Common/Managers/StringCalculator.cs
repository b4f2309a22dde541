/*
 * Evaluates an arithmetic expression string with DataTable.Compute and returns the result as a
 * nullable decimal. Failures come back as an error message instead of being thrown.
 */
using System;
using System.Data;

namespace OMS.Shared.Common.Managers
{
    public class StringCalculator
    {
        private readonly DataTable _dataTable;

        public StringCalculator()
        {
            this._dataTable = new DataTable();
        }

        public decimal? Calculate(string expression)
        {
            // The error text is discarded, so a caller only sees null on failure.
            return this.Calculate(expression, out _);
        }

        public decimal? Calculate(string expression, out string error)
        {
            decimal? result = null;

            try
            {
                // Commas become dots, so "1,5*2" is evaluated as 1.5*2. A null expression throws
                // here and is reported through error.
                object data = this._dataTable.Compute(expression.Replace(",", "."), null);
                // Result types other than these four leave the result null with a null error, as
                // for a boolean from "1 > 0". A double too large for decimal throws inside the try
                // and is reported as an error.
                switch (data)
                {
                    case decimal value:
                        result = value;
                        break;
                    case int iData:
                        result = iData;
                        break;
                    case double data1:
                        result = (decimal)data1;
                        break;
                    case long lData:
                        result = lData;
                        break;
                }

                error = null;
            }
            catch (Exception e)
            {
                error = e.Message;
            }

            return result;
        }
    }
}
