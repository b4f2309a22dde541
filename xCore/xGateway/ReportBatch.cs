/*
 * Stores the figures of a batch report, counts and amounts per card brand and payment kind, and
 * derives summary totals from them. Response keeps each figure as a string behind a plain get/set
 * property, so values come in and go out as text with no parsing or checks.
 * ReportBatchResponseMapping returns one shared, case-insensitive table that pairs x-prefixed
 * field names with Response property names. AddBatchTotals works on a solvodexDictionary keyed by
 * those same property names: it adds per-brand net figures, then rewrites the overall sale, credit
 * and total figures. Its later steps read back values its earlier steps wrote, so the order of its
 * statements matters.
 */
namespace xCore.xGateway
{
    /// <summary>
    /// ReportBatch has only an empty constructor and the nested Response class, so an instance
    /// carries no state of its own. The static members are called as
    /// ReportBatch.Response.AddBatchTotals and ReportBatch.Response.ReportBatchResponseMapping, and
    /// neither needs an object of either class.
    /// </summary>
    public class ReportBatch
    {
        public ReportBatch()
        {
        }
        /// <summary>
        /// Each figure is stored exactly as the text it was given, including amounts. Nothing in
        /// this class rounds, parses or validates a value, and no property depends on any other. A
        /// caller that needs a number must convert the string itself and handle null or text that
        /// is not a number.
        /// </summary>
        public class Response
        {
            /// <summary>
            /// There is one backing field per property and each is a string. The constructor
            /// assigns none of them, so every property returns null until its setter has been
            /// called. Declaration order has no effect, because each property reads and writes only
            /// its own field.
            /// </summary>
            private string _Merchant_Info;
            private string _Batch;
            private string _Batch_Date;
            private string _Batch_Time;
            /// <summary>
            /// When AddBatchTotals runs on a dictionary, the keys Total_Count, Total_Amount,
            /// Sale_Count, Sale_Amount, Credit_Count and Credit_Amount are recomputed from the
            /// four-brand sums. The processing fee and net total keys are left exactly as they
            /// were.
            /// </summary>
            private string _Total_Count;
            private string _Total_Amount;
            private string _Total_Processing_Fee_Amount;
            private string _Total_Processing_Fee_Count;
            private string _Net_Total_Amount;
            private string _Net_Total_Count;
            private string _Sale_Count;
            private string _Sale_Amount;
            private string _Credit_Count;
            private string _Credit_Amount;
            private string _Debit_Count;
            private string _Debit_Amount;
            /// <summary>
            /// Visa_MC_Disc and Credit_Card are single count and amount pairs, like Debit and EBT
            /// above. AddBatchTotals neither reads nor writes these keys, so they never change to
            /// match the per-brand sale and credit groups further down.
            /// </summary>
            private string _Visa_MC_Disc_Count;
            private string _Visa_MC_Disc_Amount;
            private string _Credit_Card_Count;
            private string _Credit_Card_Amount;
            private string _EMV_Pin_Count;
            private string _EBT_Count;
            private string _EBT_Amount;
            private string _Amex_Count;
            private string _Amex_Amount;
            private string _EMV_Pin_Amount;
            /// <summary>
            /// From here each card or payment type has a sale count, sale amount, credit count and
            /// credit amount. For Visa, MC, Amex and Discover, AddBatchTotals subtracts the credit
            /// figure from the sale figure to get a brand net. For example, a Visa sale count of 5
            /// and a Visa credit count of 2 give a Visa_Total_Count of 3.
            /// </summary>
            private string _Visa_Sale_Count;
            private string _Visa_Sale_Amount;
            private string _Visa_Credit_Count;
            private string _Visa_Credit_Amount;
            /// <summary>
            /// The Visa_Ds group is kept apart from the Visa group. AddBatchTotals reads no Visa_Ds
            /// key, so these values never reach Visa_Total_Count or the overall sums.
            /// </summary>
            private string _Visa_Ds_Sale_Count;
            private string _Visa_Ds_Sale_Amount;
            private string _Visa_Ds_Credit_Count;
            private string _Visa_Ds_Credit_Amount;
            private string _MC_Sale_Count;
            private string _MC_Sale_Amount;
            private string _MC_Credit_Count;
            private string _MC_Credit_Amount;
            private string _Discover_Sale_Count;
            private string _Discover_Sale_Amount;
            private string _Discover_Credit_Count;
            private string _Discover_Credit_Amount;
            private string _Amex_Sale_Count;
            private string _Amex_Sale_Amount;
            private string _Amex_Credit_Count;
            private string _Amex_Credit_Amount;
            private string _EBT_Sale_Count;
            private string _EBT_Sale_Amount;
            private string _EBT_Credit_Count;
            private string _EBT_Credit_Amount;
            /// <summary>
            /// The EBT, EWic, Debit and EMV_Pin groups all have entries in the response mapping.
            /// None of them is part of the overall Sale_Count, Credit_Count, Sale_Amount or
            /// Credit_Amount that AddBatchTotals writes.
            /// </summary>
            private string _EWic_Sale_Count;
            private string _EWic_Sale_Amount;
            private string _EWic_Credit_Count;
            private string _EWic_Credit_Amount;
            private string _Debit_Sale_Count;
            private string _Debit_Sale_Amount;
            private string _Debit_Credit_Count;
            private string _Debit_Credit_Amount;
            private string _EMV_Pin_Sale_Count;
            private string _EMV_Pin_Sale_Amount;
            private string _EMV_Pin_Credit_Count;
            private string _EMV_Pin_Credit_Amount;
            private string _Diners_Sale_Count;
            private string _Diners_Sale_Amount;
            private string _Diners_Credit_Count;
            private string _Diners_Credit_Amount;
            /// <summary>
            /// No value in the response mapping names a CB or JCB property. Any lookup through
            /// ReportBatchResponseMapping finds nothing for these four properties each, so they can
            /// only be filled by calling their setters directly.
            /// </summary>
            private string _CB_Sale_Count;
            private string _CB_Sale_Amount;
            private string _CB_Credit_Count;
            private string _CB_Credit_Amount;
            private string _JCB_Sale_Count;
            private string _JCB_Sale_Amount;
            private string _JCB_Credit_Count;
            private string _JCB_Credit_Amount;
            /// <summary>
            /// Gift, Other, Check and Other2 also have no mapping entry. Check declares only a sale
            /// pair, with no credit count or credit amount.
            /// </summary>
            private string _Gift_Sale_Count;
            private string _Gift_Sale_Amount;
            private string _Gift_Credit_Count;
            private string _Gift_Credit_Amount;
            private string _Other_Sale_Count;
            private string _Other_Sale_Amount;
            private string _Other_Credit_Count;
            private string _Other_Credit_Amount;
            private string _Check_Sale_Count;
            private string _Check_Sale_Amount;
            private string _Other2_Sale_Count;
            private string _Other2_Sale_Amount;
            private string _Other2_Credit_Count;
            private string _Other2_Credit_Amount;
            /// <summary>
            /// ACH is mapped through the xAch keys. Their casing differs from the property names,
            /// but that only matters for key lookup, which ignores case.
            /// </summary>
            private string _ACH_Sale_Count;
            private string _ACH_Sale_Amount;
            private string _ACH_Credit_Count;
            private string _ACH_Credit_Amount;

            public Response()
            {
            }

            /// <summary>
            /// Merchant_Info has no entry in the response mapping, unlike Batch, Batch_Date and
            /// Batch_Time. It holds only what is passed to its setter.
            /// </summary>
            public string Merchant_Info
            {
                get
                {
                    return _Merchant_Info;
                }

                set
                {
                    _Merchant_Info = value;
                }
            }

            /// <summary>
            /// Batch, Batch_Date and Batch_Time are kept as text with no date or time parsing.
            /// Whatever format the source supplies is returned unchanged, including an empty
            /// string.
            /// </summary>
            public string Batch
            {
                get
                {
                    return _Batch;
                }

                set
                {
                    _Batch = value;
                }
            }

            public string Batch_Date
            {
                get
                {
                    return _Batch_Date;
                }

                set
                {
                    _Batch_Date = value;
                }
            }

            public string Batch_Time
            {
                get
                {
                    return _Batch_Time;
                }

                set
                {
                    _Batch_Time = value;
                }
            }

            /// <summary>
            /// Total_Count only holds what was last assigned and never recomputes. The dictionary
            /// key of the same name, as rebuilt by AddBatchTotals, is Sale_Count plus Credit_Count.
            /// For example, 12 and 3 give 15.
            /// </summary>
            public string Total_Count
            {
                get
                {
                    return _Total_Count;
                }

                set
                {
                    _Total_Count = value;
                }
            }

            /// <summary>
            /// AddBatchTotals stores the dictionary key of this name as currency-formatted text. A
            /// value copied here from such a dictionary carries the culture's currency symbol and
            /// group separators, not a bare number. Code that parses this property must accept that
            /// format.
            /// </summary>
            public string Total_Amount
            {
                get
                {
                    return _Total_Amount;
                }

                set
                {
                    _Total_Amount = value;
                }
            }

            /// <summary>
            /// No code here computes or checks the processing fee figures. They reach these
            /// properties only through the setters, and AddBatchTotals leaves their dictionary keys
            /// untouched.
            /// </summary>
            public string Total_Processing_Fee_Amount
            {
                get
                {
                    return _Total_Processing_Fee_Amount;
                }

                set
                {
                    _Total_Processing_Fee_Amount = value;
                }
            }

            public string Total_Processing_Fee_Count
            {
                get
                {
                    return _Total_Processing_Fee_Count;
                }

                set
                {
                    _Total_Processing_Fee_Count = value;
                }
            }

            /// <summary>
            /// Net_Total_Amount and Net_Total_Count are separate from Total_Amount and Total_Count.
            /// AddBatchTotals recomputes only the Total pair, so after it runs the two pairs can
            /// hold different figures.
            /// </summary>
            public string Net_Total_Amount
            {
                get
                {
                    return _Net_Total_Amount;
                }

                set
                {
                    _Net_Total_Amount = value;
                }
            }

            public string Net_Total_Count
            {
                get
                {
                    return _Net_Total_Count;
                }

                set
                {
                    _Net_Total_Count = value;
                }
            }

            /// <summary>
            /// AddBatchTotals replaces the dictionary key Sale_Count with the sum of the Visa, MC,
            /// Amex and Discover sale counts. Whatever overall count was there before is discarded,
            /// even if it included other payment types.
            /// </summary>
            public string Sale_Count
            {
                get
                {
                    return _Sale_Count;
                }

                set
                {
                    _Sale_Count = value;
                }
            }

            public string Sale_Amount
            {
                get
                {
                    return _Sale_Amount;
                }

                set
                {
                    _Sale_Amount = value;
                }
            }

            /// <summary>
            /// Credit_Count gets the same treatment: its dictionary key is overwritten with the sum
            /// of the four brand credit counts. This new value is then read back to build
            /// Total_Count.
            /// </summary>
            public string Credit_Count
            {
                get
                {
                    return _Credit_Count;
                }

                set
                {
                    _Credit_Count = value;
                }
            }

            public string Credit_Amount
            {
                get
                {
                    return _Credit_Amount;
                }

                set
                {
                    _Credit_Amount = value;
                }
            }

            /// <summary>
            /// Debit_Count and Debit_Amount are separate from the Debit_Sale and Debit_Credit group
            /// further down. Nothing in this class relates one pair to the other or checks that
            /// they agree.
            /// </summary>
            public string Debit_Count
            {
                get
                {
                    return _Debit_Count;
                }

                set
                {
                    _Debit_Count = value;
                }
            }

            public string Debit_Amount
            {
                get
                {
                    return _Debit_Amount;
                }

                set
                {
                    _Debit_Amount = value;
                }
            }

            public string Visa_MC_Disc_Count
            {
                get
                {
                    return _Visa_MC_Disc_Count;
                }

                set
                {
                    _Visa_MC_Disc_Count = value;
                }
            }

            public string Visa_MC_Disc_Amount
            {
                get
                {
                    return _Visa_MC_Disc_Amount;
                }

                set
                {
                    _Visa_MC_Disc_Amount = value;
                }
            }

            /// <summary>
            /// Credit_Card_Count and Credit_Card_Amount are not derived from the per-brand groups.
            /// Their dictionary keys are neither read nor written by AddBatchTotals.
            /// </summary>
            public string Credit_Card_Count
            {
                get
                {
                    return _Credit_Card_Count;
                }

                set
                {
                    _Credit_Card_Count = value;
                }
            }

            public string Credit_Card_Amount
            {
                get
                {
                    return _Credit_Card_Amount;
                }

                set
                {
                    _Credit_Card_Amount = value;
                }
            }

            public string EMV_Pin_Count
            {
                get
                {
                    return _EMV_Pin_Count;
                }

                set
                {
                    _EMV_Pin_Count = value;
                }
            }

            public string EBT_Count
            {
                get
                {
                    return _EBT_Count;
                }

                set
                {
                    _EBT_Count = value;
                }
            }

            public string EBT_Amount
            {
                get
                {
                    return _EBT_Amount;
                }

                set
                {
                    _EBT_Amount = value;
                }
            }

            /// <summary>
            /// Amex_Count and Amex_Amount are distinct from Amex_Sale_* and Amex_Credit_*.
            /// AddBatchTotals reads only the sale and credit keys and writes its result under
            /// Amex_Total_Count and Amex_Total_Amount. Those two keys, like the Visa, MC and
            /// Discover Total keys, have no property on this class.
            /// </summary>
            public string Amex_Count
            {
                get
                {
                    return _Amex_Count;
                }

                set
                {
                    _Amex_Count = value;
                }
            }

            public string Amex_Amount
            {
                get
                {
                    return _Amex_Amount;
                }

                set
                {
                    _Amex_Amount = value;
                }
            }

            public string EMV_Pin_Amount
            {
                get
                {
                    return _EMV_Pin_Amount;
                }

                set
                {
                    _EMV_Pin_Amount = value;
                }
            }

            /// <summary>
            /// The four Visa properties match dictionary keys that AddBatchTotals reads twice. The
            /// first time, sale minus credit gives Visa_Total_Count and Visa_Total_Amount. The
            /// second time, each figure joins the overall sale or credit sum.
            /// </summary>
            public string Visa_Sale_Count
            {
                get
                {
                    return _Visa_Sale_Count;
                }

                set
                {
                    _Visa_Sale_Count = value;
                }
            }

            public string Visa_Sale_Amount
            {
                get
                {
                    return _Visa_Sale_Amount;
                }

                set
                {
                    _Visa_Sale_Amount = value;
                }
            }

            public string Visa_Credit_Count
            {
                get
                {
                    return _Visa_Credit_Count;
                }

                set
                {
                    _Visa_Credit_Count = value;
                }
            }

            public string Visa_Credit_Amount
            {
                get
                {
                    return _Visa_Credit_Amount;
                }

                set
                {
                    _Visa_Credit_Amount = value;
                }
            }

            public string Visa_Ds_Sale_Count
            {
                get
                {
                    return _Visa_Ds_Sale_Count;
                }

                set
                {
                    _Visa_Ds_Sale_Count = value;
                }
            }

            public string Visa_Ds_Sale_Amount
            {
                get
                {
                    return _Visa_Ds_Sale_Amount;
                }

                set
                {
                    _Visa_Ds_Sale_Amount = value;
                }
            }

            public string Visa_Ds_Credit_Count
            {
                get
                {
                    return _Visa_Ds_Credit_Count;
                }

                set
                {
                    _Visa_Ds_Credit_Count = value;
                }
            }

            public string Visa_Ds_Credit_Amount
            {
                get
                {
                    return _Visa_Ds_Credit_Amount;
                }

                set
                {
                    _Visa_Ds_Credit_Amount = value;
                }
            }

            /// <summary>
            /// MC is one of the four brands that AddBatchTotals nets and sums. Its counts and
            /// amounts therefore affect MC_Total_Count, MC_Total_Amount and all six overall keys.
            /// </summary>
            public string MC_Sale_Count
            {
                get
                {
                    return _MC_Sale_Count;
                }

                set
                {
                    _MC_Sale_Count = value;
                }
            }

            public string MC_Sale_Amount
            {
                get
                {
                    return _MC_Sale_Amount;
                }

                set
                {
                    _MC_Sale_Amount = value;
                }
            }

            public string MC_Credit_Count
            {
                get
                {
                    return _MC_Credit_Count;
                }

                set
                {
                    _MC_Credit_Count = value;
                }
            }

            public string MC_Credit_Amount
            {
                get
                {
                    return _MC_Credit_Amount;
                }

                set
                {
                    _MC_Credit_Amount = value;
                }
            }

            /// <summary>
            /// Discover is the last of the four brands that AddBatchTotals sums. A Discover value
            /// that NzInt or NzDec cannot read contributes its 0 or decimal.Zero fallback to both
            /// the Discover net and the overall totals.
            /// </summary>
            public string Discover_Sale_Count
            {
                get
                {
                    return _Discover_Sale_Count;
                }

                set
                {
                    _Discover_Sale_Count = value;
                }
            }

            public string Discover_Sale_Amount
            {
                get
                {
                    return _Discover_Sale_Amount;
                }

                set
                {
                    _Discover_Sale_Amount = value;
                }
            }

            public string Discover_Credit_Count
            {
                get
                {
                    return _Discover_Credit_Count;
                }

                set
                {
                    _Discover_Credit_Count = value;
                }
            }

            public string Discover_Credit_Amount
            {
                get
                {
                    return _Discover_Credit_Amount;
                }

                set
                {
                    _Discover_Credit_Amount = value;
                }
            }

            /// <summary>
            /// Amex sale and credit figures feed the Amex net and the overall sums. Their keys are
            /// xAmexSaleCount and related, not the xAmexCount and xAmexAmount pair above.
            /// </summary>
            public string Amex_Sale_Count
            {
                get
                {
                    return _Amex_Sale_Count;
                }

                set
                {
                    _Amex_Sale_Count = value;
                }
            }

            public string Amex_Sale_Amount
            {
                get
                {
                    return _Amex_Sale_Amount;
                }

                set
                {
                    _Amex_Sale_Amount = value;
                }
            }

            public string Amex_Credit_Count
            {
                get
                {
                    return _Amex_Credit_Count;
                }

                set
                {
                    _Amex_Credit_Count = value;
                }
            }

            public string Amex_Credit_Amount
            {
                get
                {
                    return _Amex_Credit_Amount;
                }

                set
                {
                    _Amex_Credit_Amount = value;
                }
            }

            /// <summary>
            /// EBT_Sale_* and EBT_Credit_* sit beside the EBT_Count and EBT_Amount pair above. No
            /// code here checks that the two pairs agree, and AddBatchTotals reads none of them.
            /// </summary>
            public string EBT_Sale_Count
            {
                get
                {
                    return _EBT_Sale_Count;
                }

                set
                {
                    _EBT_Sale_Count = value;
                }
            }

            public string EBT_Sale_Amount
            {
                get
                {
                    return _EBT_Sale_Amount;
                }

                set
                {
                    _EBT_Sale_Amount = value;
                }
            }

            public string EBT_Credit_Count
            {
                get
                {
                    return _EBT_Credit_Count;
                }

                set
                {
                    _EBT_Credit_Count = value;
                }
            }

            public string EBT_Credit_Amount
            {
                get
                {
                    return _EBT_Credit_Amount;
                }

                set
                {
                    _EBT_Credit_Amount = value;
                }
            }

            public string EWic_Sale_Count
            {
                get
                {
                    return _EWic_Sale_Count;
                }

                set
                {
                    _EWic_Sale_Count = value;
                }
            }

            public string EWic_Sale_Amount
            {
                get
                {
                    return _EWic_Sale_Amount;
                }

                set
                {
                    _EWic_Sale_Amount = value;
                }
            }

            public string EWic_Credit_Count
            {
                get
                {
                    return _EWic_Credit_Count;
                }

                set
                {
                    _EWic_Credit_Count = value;
                }
            }

            public string EWic_Credit_Amount
            {
                get
                {
                    return _EWic_Credit_Amount;
                }

                set
                {
                    _EWic_Credit_Amount = value;
                }
            }

            public string Debit_Sale_Count
            {
                get
                {
                    return _Debit_Sale_Count;
                }

                set
                {
                    _Debit_Sale_Count = value;
                }
            }

            public string Debit_Sale_Amount
            {
                get
                {
                    return _Debit_Sale_Amount;
                }

                set
                {
                    _Debit_Sale_Amount = value;
                }
            }

            public string Debit_Credit_Count
            {
                get
                {
                    return _Debit_Credit_Count;
                }

                set
                {
                    _Debit_Credit_Count = value;
                }
            }

            public string Debit_Credit_Amount
            {
                get
                {
                    return _Debit_Credit_Amount;
                }

                set
                {
                    _Debit_Credit_Amount = value;
                }
            }

            /// <summary>
            /// EMV_Pin_Sale_* and EMV_Pin_Credit_* are mapped but not summed. Like Debit and EBT,
            /// they stay outside every total that AddBatchTotals writes.
            /// </summary>
            public string EMV_Pin_Sale_Count
            {
                get
                {
                    return _EMV_Pin_Sale_Count;
                }

                set
                {
                    _EMV_Pin_Sale_Count = value;
                }
            }

            public string EMV_Pin_Sale_Amount
            {
                get
                {
                    return _EMV_Pin_Sale_Amount;
                }

                set
                {
                    _EMV_Pin_Sale_Amount = value;
                }
            }

            public string EMV_Pin_Credit_Count
            {
                get
                {
                    return _EMV_Pin_Credit_Count;
                }

                set
                {
                    _EMV_Pin_Credit_Count = value;
                }
            }

            public string EMV_Pin_Credit_Amount
            {
                get
                {
                    return _EMV_Pin_Credit_Amount;
                }

                set
                {
                    _EMV_Pin_Credit_Amount = value;
                }
            }

            /// <summary>
            /// Diners is mapped through the xDiners keys, but AddBatchTotals leaves it out. Unlike
            /// the Visa, MC, Amex and Discover groups, it gets no Diners_Total key.
            /// </summary>
            public string Diners_Sale_Count
            {
                get
                {
                    return _Diners_Sale_Count;
                }

                set
                {
                    _Diners_Sale_Count = value;
                }
            }

            public string Diners_Sale_Amount
            {
                get
                {
                    return _Diners_Sale_Amount;
                }

                set
                {
                    _Diners_Sale_Amount = value;
                }
            }

            public string Diners_Credit_Count
            {
                get
                {
                    return _Diners_Credit_Count;
                }

                set
                {
                    _Diners_Credit_Count = value;
                }
            }

            public string Diners_Credit_Amount
            {
                get
                {
                    return _Diners_Credit_Amount;
                }

                set
                {
                    _Diners_Credit_Amount = value;
                }
            }

            public string CB_Sale_Count
            {
                get
                {
                    return _CB_Sale_Count;
                }

                set
                {
                    _CB_Sale_Count = value;
                }
            }

            public string CB_Sale_Amount
            {
                get
                {
                    return _CB_Sale_Amount;
                }

                set
                {
                    _CB_Sale_Amount = value;
                }
            }

            public string CB_Credit_Count
            {
                get
                {
                    return _CB_Credit_Count;
                }

                set
                {
                    _CB_Credit_Count = value;
                }
            }

            public string CB_Credit_Amount
            {
                get
                {
                    return _CB_Credit_Amount;
                }

                set
                {
                    _CB_Credit_Amount = value;
                }
            }

            public string JCB_Sale_Count
            {
                get
                {
                    return _JCB_Sale_Count;
                }

                set
                {
                    _JCB_Sale_Count = value;
                }
            }

            public string JCB_Sale_Amount
            {
                get
                {
                    return _JCB_Sale_Amount;
                }

                set
                {
                    _JCB_Sale_Amount = value;
                }
            }

            public string JCB_Credit_Count
            {
                get
                {
                    return _JCB_Credit_Count;
                }

                set
                {
                    _JCB_Credit_Count = value;
                }
            }

            public string JCB_Credit_Amount
            {
                get
                {
                    return _JCB_Credit_Amount;
                }

                set
                {
                    _JCB_Credit_Amount = value;
                }
            }

            public string Gift_Sale_Count
            {
                get
                {
                    return _Gift_Sale_Count;
                }

                set
                {
                    _Gift_Sale_Count = value;
                }
            }

            public string Gift_Sale_Amount
            {
                get
                {
                    return _Gift_Sale_Amount;
                }

                set
                {
                    _Gift_Sale_Amount = value;
                }
            }

            public string Gift_Credit_Count
            {
                get
                {
                    return _Gift_Credit_Count;
                }

                set
                {
                    _Gift_Credit_Count = value;
                }
            }

            public string Gift_Credit_Amount
            {
                get
                {
                    return _Gift_Credit_Amount;
                }

                set
                {
                    _Gift_Credit_Amount = value;
                }
            }

            public string Other_Sale_Count
            {
                get
                {
                    return _Other_Sale_Count;
                }

                set
                {
                    _Other_Sale_Count = value;
                }
            }

            public string Other_Sale_Amount
            {
                get
                {
                    return _Other_Sale_Amount;
                }

                set
                {
                    _Other_Sale_Amount = value;
                }
            }

            public string Other_Credit_Count
            {
                get
                {
                    return _Other_Credit_Count;
                }

                set
                {
                    _Other_Credit_Count = value;
                }
            }

            public string Other_Credit_Amount
            {
                get
                {
                    return _Other_Credit_Amount;
                }

                set
                {
                    _Other_Credit_Amount = value;
                }
            }

            /// <summary>
            /// Check has only a sale count and sale amount. Neither has a mapping entry, and
            /// neither is read by AddBatchTotals.
            /// </summary>
            public string Check_Sale_Count
            {
                get
                {
                    return _Check_Sale_Count;
                }

                set
                {
                    _Check_Sale_Count = value;
                }
            }

            public string Check_Sale_Amount
            {
                get
                {
                    return _Check_Sale_Amount;
                }

                set
                {
                    _Check_Sale_Amount = value;
                }
            }

            public string Other2_Sale_Count
            {
                get
                {
                    return _Other2_Sale_Count;
                }

                set
                {
                    _Other2_Sale_Count = value;
                }
            }

            public string Other2_Sale_Amount
            {
                get
                {
                    return _Other2_Sale_Amount;
                }

                set
                {
                    _Other2_Sale_Amount = value;
                }
            }

            public string Other2_Credit_Count
            {
                get
                {
                    return _Other2_Credit_Count;
                }

                set
                {
                    _Other2_Credit_Count = value;
                }
            }

            public string Other2_Credit_Amount
            {
                get
                {
                    return _Other2_Credit_Amount;
                }

                set
                {
                    _Other2_Credit_Amount = value;
                }
            }

            /// <summary>
            /// The ACH sale and credit figures are mapped but kept out of the overall totals. An
            /// ACH amount never changes Sale_Amount, Credit_Amount or Total_Amount.
            /// </summary>
            public string ACH_Sale_Count
            {
                get
                {
                    return _ACH_Sale_Count;
                }

                set
                {
                    _ACH_Sale_Count = value;
                }
            }

            public string ACH_Sale_Amount
            {
                get
                {
                    return _ACH_Sale_Amount;
                }

                set
                {
                    _ACH_Sale_Amount = value;
                }
            }

            public string ACH_Credit_Count
            {
                get
                {
                    return _ACH_Credit_Count;
                }

                set
                {
                    _ACH_Credit_Count = value;
                }
            }

            public string ACH_Credit_Amount
            {
                get
                {
                    return _ACH_Credit_Amount;
                }

                set
                {
                    _ACH_Credit_Amount = value;
                }
            }

            /// <summary>
            /// Computes visa/mc/amex/discover total count/amount and overall total/sale/credit counts and amounts.
            /// Mutates <paramref name="data"/> in place and returns it.
            /// </summary>
            public static solvodexDictionary AddBatchTotals(solvodexDictionary data)
            {
                // Each brand net count is the sale count minus the credit count, with 0 passed to
                // NzInt as its fallback. The checked keyword makes an integer overflow throw
                // OverflowException instead of wrapping. The difference then goes through Nz with
                // an empty-string fallback before it is stored. These four keys are written with
                // Add, unlike the overall keys below, so how a repeated call treats them depends
                // on solvodexDictionary.Add.
                data.Add("Visa_Total_Count", solvodexCore.Nz(checked(solvodexCore.NzInt(data["Visa_Sale_Count"], 0) - solvodexCore.NzInt(data["Visa_Credit_Count"], 0)), ""));
                data.Add("MC_Total_Count", solvodexCore.Nz(checked(solvodexCore.NzInt(data["MC_Sale_Count"], 0) - solvodexCore.NzInt(data["MC_Credit_Count"], 0)), ""));
                data.Add("Amex_Total_Count", solvodexCore.Nz(checked(solvodexCore.NzInt(data["Amex_Sale_Count"], 0) - solvodexCore.NzInt(data["Amex_Credit_Count"], 0)), ""));
                data.Add("Discover_Total_Count", solvodexCore.Nz(checked(solvodexCore.NzInt(data["Discover_Sale_Count"], 0) - solvodexCore.NzInt(data["Discover_Credit_Count"], 0)), ""));
                // Net amounts are computed in decimal, with decimal.Zero as the NzDec fallback,
                // and stored as text from FormatCurrency. FormatCurrency uses the current
                // culture's currency digits, symbol and separators. For example, a Visa sale
                // amount of 150.00 and a credit amount of 20.50 give 129.50, stored as "$129.50"
                // under en-US. A credit larger than the sale gives a negative value, written in
                // the culture's negative currency pattern.
                data.Add("Visa_Total_Amount", Microsoft.VisualBasic.Strings.FormatCurrency(solvodexCore.NzDec(data["Visa_Sale_Amount"], decimal.Zero) - solvodexCore.NzDec(data["Visa_Credit_Amount"], decimal.Zero)));
                data.Add("MC_Total_Amount", Microsoft.VisualBasic.Strings.FormatCurrency(solvodexCore.NzDec(data["MC_Sale_Amount"], decimal.Zero) - solvodexCore.NzDec(data["MC_Credit_Amount"], decimal.Zero)));
                data.Add("Amex_Total_Amount", Microsoft.VisualBasic.Strings.FormatCurrency(solvodexCore.NzDec(data["Amex_Sale_Amount"], decimal.Zero) - solvodexCore.NzDec(data["Amex_Credit_Amount"], decimal.Zero)));
                data.Add("Discover_Total_Amount", Microsoft.VisualBasic.Strings.FormatCurrency(solvodexCore.NzDec(data["Discover_Sale_Amount"], decimal.Zero) - solvodexCore.NzDec(data["Discover_Credit_Amount"], decimal.Zero)));
                // The overall sale count is rebuilt from Visa, MC, Amex and Discover only. Sale
                // counts in Debit, EBT, Diners and every other group are left out, and the earlier
                // Sale_Count value is overwritten. For example, brand sale counts of 5, 4, 2 and 1
                // give 12. The four additions are all inside checked, so an overflow throws.
                data.AddOrUpdate("Sale_Count", solvodexCore.Nz(checked(solvodexCore.NzInt(data["Visa_Sale_Count"], 0) + solvodexCore.NzInt(data["MC_Sale_Count"], 0) + solvodexCore.NzInt(data["Amex_Sale_Count"], 0) + solvodexCore.NzInt(data["Discover_Sale_Count"], 0)), ""), false);
                // The overall credit count is built the same way from the four brand credit
                // counts. For example, 2, 1, 0 and 0 give 3.
                data.AddOrUpdate("Credit_Count", solvodexCore.Nz(checked(solvodexCore.NzInt(data["Visa_Credit_Count"], 0) + solvodexCore.NzInt(data["MC_Credit_Count"], 0) + solvodexCore.NzInt(data["Amex_Credit_Count"], 0) + solvodexCore.NzInt(data["Discover_Credit_Count"], 0)), ""), false);
                // This line must come after the two above, because it reads back the Sale_Count
                // and Credit_Count they just stored. Unlike the brand nets, it adds credits to
                // sales: with 12 and 3 it stores 15.
                data.AddOrUpdate("Total_Count", solvodexCore.Nz(checked(solvodexCore.NzInt(data["Sale_Count"], 0) + solvodexCore.NzInt(data["Credit_Count"], 0)), ""), false);
                // Sale_Amount is the decimal sum of the four brand sale amounts, formatted as
                // currency before it is stored. For example, 150.00, 90.00, 40.00 and 20.00 give
                // 300.00.
                data.AddOrUpdate("Sale_Amount", Microsoft.VisualBasic.Strings.FormatCurrency(solvodexCore.NzDec(data["Visa_Sale_Amount"], decimal.Zero) + solvodexCore.NzDec(data["MC_Sale_Amount"], decimal.Zero) + solvodexCore.NzDec(data["Amex_Sale_Amount"], decimal.Zero) + solvodexCore.NzDec(data["Discover_Sale_Amount"], decimal.Zero)), false);
                // Credit_Amount is the decimal sum of the four brand credit amounts, formatted the
                // same way. For example, 20.50, 15.00, 10.00 and 0 give 45.50.
                data.AddOrUpdate("Credit_Amount", Microsoft.VisualBasic.Strings.FormatCurrency(solvodexCore.NzDec(data["Visa_Credit_Amount"], decimal.Zero) + solvodexCore.NzDec(data["MC_Credit_Amount"], decimal.Zero) + solvodexCore.NzDec(data["Amex_Credit_Amount"], decimal.Zero) + solvodexCore.NzDec(data["Discover_Credit_Amount"], decimal.Zero)), false);
                // This line reads back the Sale_Amount and Credit_Amount that the two lines above
                // stored as currency text. The subtraction therefore depends on how NzDec reads
                // that formatted text. Here credits are subtracted, while Total_Count adds them:
                // 300.00 and 45.50 give the culture's currency text for 254.50.
                data.AddOrUpdate("Total_Amount", Microsoft.VisualBasic.Strings.FormatCurrency(solvodexCore.NzDec(data["Sale_Amount"], decimal.Zero) - solvodexCore.NzDec(data["Credit_Amount"], decimal.Zero)), false);
                // The same dictionary that was passed in is returned, so the caller's object
                // already holds every change. The return value is only there so calls can be
                // chained.
                return data;
            }

            /// <summary>
            /// The table is built once, on the first read of Value, by Lazy&lt;T&gt;; with this
            /// constructor only one thread runs the factory. Keys are compared with
            /// OrdinalIgnoreCase, so "xbatch" and "XBATCH" find the same entry as "xBatch". Because
            /// the initializer uses the indexer, a repeated key would replace the earlier value
            /// instead of throwing. Each value is a Response property name, and the same names
            /// serve as the keys AddBatchTotals reads.
            /// </summary>
            private static readonly System.Lazy<System.Collections.Generic.Dictionary<string, string>> _ResponseMapping = new System.Lazy<System.Collections.Generic.Dictionary<string, string>>(() =>
                new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase)
                {
                    ["xBatch"] = "Batch",
                    ["xBatchDate"] = "Batch_Date",
                    ["xBatchTime"] = "Batch_Time",
                    ["xTotalCount"] = "Total_Count",
                    ["xTotalAmount"] = "Total_Amount",
                    ["xTotalProcessingFeeAmount"] = "Total_Processing_Fee_Amount",
                    ["xTotalProcessingFeeCount"] = "Total_Processing_Fee_Count",
                    ["xNetTotalAmount"] = "Net_Total_Amount",
                    ["xNetTotalCount"] = "Net_Total_Count",
                    ["xSaleCount"] = "Sale_Count",
                    ["xSaleAmount"] = "Sale_Amount",
                    ["xCreditCount"] = "Credit_Count",
                    ["xCreditAmount"] = "Credit_Amount",
                    ["xDebitCount"] = "Debit_Count",
                    ["xDebitAmount"] = "Debit_Amount",
                    ["xVisaMcDiscCount"] = "Visa_MC_Disc_Count",
                    ["xVisaMcDiscAmount"] = "Visa_MC_Disc_Amount",
                    ["xCreditCardCount"] = "Credit_Card_Count",
                    ["xCreditCardAmount"] = "Credit_Card_Amount",
                    ["xEMVPinCount"] = "EMV_Pin_Count",
                    ["xEMVPinAmount"] = "EMV_Pin_Amount",
                    ["xEBTCount"] = "EBT_Count",
                    ["xEBTAmount"] = "EBT_Amount",
                    ["xAmexCount"] = "Amex_Count",
                    ["xAmexAmount"] = "Amex_Amount",
                    ["xVisaSaleCount"] = "Visa_Sale_Count",
                    ["xVisaSaleAmount"] = "Visa_Sale_Amount",
                    ["xVisaCreditCount"] = "Visa_Credit_Count",
                    ["xVisaCreditAmount"] = "Visa_Credit_Amount",
                    ["xVisaDSSaleCount"] = "Visa_Ds_Sale_Count",
                    ["xVisaDSSaleAmount"] = "Visa_Ds_Sale_Amount",
                    ["xVisaDSCreditCount"] = "Visa_Ds_Credit_Count",
                    ["xVisaDSCreditAmount"] = "Visa_Ds_Credit_Amount",
                    ["xMCSaleCount"] = "MC_Sale_Count",
                    ["xMCSaleAmount"] = "MC_Sale_Amount",
                    ["xMCCreditCount"] = "MC_Credit_Count",
                    ["xMCCreditAmount"] = "MC_Credit_Amount",
                    ["xDiscoverSaleCount"] = "Discover_Sale_Count",
                    ["xDiscoverSaleAmount"] = "Discover_Sale_Amount",
                    ["xDiscoverCreditCount"] = "Discover_Credit_Count",
                    ["xDiscoverCreditAmount"] = "Discover_Credit_Amount",
                    ["xDinersSaleCount"] = "Diners_Sale_Count",
                    ["xDinersSaleAmount"] = "Diners_Sale_Amount",
                    ["xDinersCreditCount"] = "Diners_Credit_Count",
                    ["xDinersCreditAmount"] = "Diners_Credit_Amount",
                    ["xAmexSaleCount"] = "Amex_Sale_Count",
                    ["xAmexSaleAmount"] = "Amex_Sale_Amount",
                    ["xAmexCreditCount"] = "Amex_Credit_Count",
                    ["xAmexCreditAmount"] = "Amex_Credit_Amount",
                    ["xEBTSaleCount"] = "EBT_Sale_Count",
                    ["xEBTSaleAmount"] = "EBT_Sale_Amount",
                    ["xEBTCreditCount"] = "EBT_Credit_Count",
                    ["xEBTCreditAmount"] = "EBT_Credit_Amount",
                    ["xEwicSaleCount"] = "EWic_Sale_Count",
                    ["xEwicSaleAmount"] = "EWic_Sale_Amount",
                    ["xEwicCreditCount"] = "EWic_Credit_Count",
                    ["xEwicCreditAmount"] = "EWic_Credit_Amount",
                    ["xDebitSaleCount"] = "Debit_Sale_Count",
                    ["xDebitSaleAmount"] = "Debit_Sale_Amount",
                    ["xDebitCreditCount"] = "Debit_Credit_Count",
                    ["xDebitCreditAmount"] = "Debit_Credit_Amount",
                    ["xEMVPinSaleCount"] = "EMV_Pin_Sale_Count",
                    ["xEMVPinSaleAmount"] = "EMV_Pin_Sale_Amount",
                    ["xEMVPinCreditCount"] = "EMV_Pin_Credit_Count",
                    ["xEMVPinCreditAmount"] = "EMV_Pin_Credit_Amount",
                    ["xAchSaleCount"] = "ACH_Sale_Count",
                    ["xAchSaleAmount"] = "ACH_Sale_Amount",
                    ["xAchCreditCount"] = "ACH_Credit_Count",
                    ["xAchCreditAmount"] = "ACH_Credit_Amount",
                });

            /// <summary>
            /// Every call returns the same Dictionary instance, not a copy. An entry a caller adds,
            /// removes or changes is seen by every later caller in the process, so callers that
            /// need their own variation should copy the dictionary first.
            /// </summary>
            public static System.Collections.Generic.Dictionary<string, string> ReportBatchResponseMapping()
            {
                return _ResponseMapping.Value;
            }
        }
    }
}
