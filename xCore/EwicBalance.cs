/*
 * Holds one benefit balance row: category and subcategory codes, a description, a unit of measure,
 * and a remaining balance stored as a whole number of hundredths. RemainingBalanceDecimal is a
 * computed view over that integer, so the two properties always agree, and only the integer form
 * is written by Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System;
using static xCore.solvodexCore;

namespace xCore
{
    public class EwicBalance
    {
        private string _CategoryCode = null;

        private string _SubCategoryCode = null;

        /// <summary>
        /// Scaled by 100, and RemainingBalanceDecimal reads and writes this same field.
        /// </summary>
        private int _RemainingBalance;

        private string _Description = null;

        private string _UnitOfMeasure = null;


        public EwicBalance()
        {
        }
        public string CategoryCode
        {
            get
            {
                return _CategoryCode;
            }

            set
            {
                _CategoryCode = value;
            }
        }

        public string SubCategoryCode
        {
            get
            {
                return _SubCategoryCode;
            }

            set
            {
                _SubCategoryCode = value;
            }
        }


        public int RemainingBalance
        {
            get
            {
                return _RemainingBalance;
            }

            set
            {
                _RemainingBalance = value;
            }
        }
        public string Description
        {
            get
            {
                return _Description;
            }

            set
            {
                _Description = value;
            }
        }
        public string UnitOfMeasure
        {
            get
            {
                return _UnitOfMeasure;
            }

            set
            {
                _UnitOfMeasure = value;
            }
        }


        [JsonIgnore]
        public decimal RemainingBalanceDecimal
        {
            get
            {
                // Divides the stored hundredths by 100, so a stored 1234 reads back as 12.34.
                return (decimal.Divide((new decimal((int)RemainingBalance)), new decimal(100)));
            }

            set
            {
                // Convert.ToInt32 rounds to the nearest integer with ties going to the even
                // neighbour, so 12.345 becomes 1234.5 and then 1234. A value whose scaled form
                // exceeds the int range throws OverflowException.
                RemainingBalance = Convert.ToInt32((decimal.Multiply(value, new decimal(100))));
            }
        }
    }
}
