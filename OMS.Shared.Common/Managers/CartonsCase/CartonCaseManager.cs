/*
 * Works out the linked figures of an order line (unit quantity, units per case, case count, cases
 * per pallet and pallet count) from whichever figure the caller changed, and also computes CBM,
 * weight and piece-based rates and quantities. Each Calculate method copies the model's five
 * figures into a new result, rebuilds the others from the edited one, and ends by passing the
 * result through RoundResultModel. When a carton rule passes IsCaseUomRule and a unit of measure
 * is set, most entry points hand off to the case-UOM methods, which derive cases through the
 * rule's QtyInCaseUom. Methods call one another, and several write values back into the model they
 * were given, so a caller's model can change. The only shared state is the constant
 * MinDifferenceToRoundUp.
 */
using System;
using System.Linq;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;

namespace OMS.Shared.Common.Managers.CartonsCase
{
    /// <summary>
    /// Has no instance fields, so every method's output depends only on its arguments and the
    /// helpers it calls.
    /// </summary>
    public class CartonCaseManager : ICartonCaseManager
    {
        /// <summary>
        /// Equal to 0.01 case. CheckRoundUpOrDown rounds up once the fractional part reaches this
        /// value: 3.01 cases becomes 4, while 3.005 drops to 3.
        /// </summary>
        private static readonly decimal MinDifferenceToRoundUp = decimal.One / 100;

        /// <summary>
        /// Used when the case count was edited: it rebuilds the quantity, or units per case, and
        /// the pallet count from CasePack. The doNotCalculateOrderQty flag keeps the entered
        /// quantity and derives units per case from it.
        /// </summary>
        public CartonCaseManagerResult CalculateByCasePack(CartonCaseManagerModel model, bool doNotCalculateOrderQty)
        {
            var result = new CartonCaseManagerResult
            {
                CasePack = model.CasePack,
                QtyCasePack = model.QtyCasePack,
                OrderItemQty = model.Qty,
                CasePerPallet = model.CasePerPallet,
                NumberOfPallets = model.NumberOfPallets
            };

            if (model.CartonCbmRule != null && model.UnitOfMeasure != null && model.CartonCbmRule.IsCaseUomRule())
            {
                // Under a case-UOM rule the quantity is cases times the rule's QtyInCaseUom,
                // whatever units per case holds: 4 cases with QtyInCaseUom 6 gives 24.
                result.OrderItemQty = result.CasePack * model.CartonCbmRule.QtyInCaseUom.Value;

                // A null, zero or negative CasePerPallet leaves NumberOfPallets as it came in,
                // which also avoids dividing by zero.
                if (result.CasePerPallet.HasValue && result.CasePerPallet > decimal.Zero)
                {
                    result.NumberOfPallets = result.CasePack / result.CasePerPallet;
                }

                RoundResultModel(result);

                return result;
            }

            if (result.CasePack.HasValue)
            {
                // Without units per case, or when the order quantity must stay as given, units per
                // case is derived as quantity divided by cases. Otherwise the quantity is rebuilt
                // from the cases. Units per case is derived only when CasePack is non-zero.
                if (!result.QtyCasePack.HasValue || doNotCalculateOrderQty)
                {
                    if (result.CasePack != decimal.Zero)
                    {
                        result.QtyCasePack = result.OrderItemQty / result.CasePack;
                    }
                }
                else
                {
                    // For example, 12 units per case times 5 cases gives an order quantity of 60.
                    result.OrderItemQty = result.QtyCasePack * result.CasePack;
                }

                // Pallets are derived only for a positive cases-per-pallet figure. For example, 5
                // cases at 10 per pallet gives 0.5 before rounding.
                if (result.CasePerPallet.HasValue)
                {
                    if (result.CasePerPallet > decimal.Zero)
                    {
                        result.NumberOfPallets = result.CasePack / result.CasePerPallet;
                    }
                }
            }

            // Also reached when CasePack is null. In that case the copied values come back
            // unchanged apart from rounding.
            RoundResultModel(result);

            return result;
        }

        /// <summary>
        /// Derives only the pallet count from cases and cases per pallet. Every other field passes
        /// through. A null CasePack makes the lifted division yield a null NumberOfPallets.
        /// </summary>
        public CartonCaseManagerResult CalculateByCasePallet(CartonCaseManagerModel model)
        {
            var result = new CartonCaseManagerResult
            {
                CasePack = model.CasePack,
                QtyCasePack = model.QtyCasePack,
                OrderItemQty = model.Qty,
                CasePerPallet = model.CasePerPallet,
                NumberOfPallets = model.NumberOfPallets
            };

            if (result.CasePerPallet.HasValue)
            {
                if (result.CasePerPallet > decimal.Zero)
                {
                    result.NumberOfPallets = result.CasePack / result.CasePerPallet;
                }
            }

            RoundResultModel(result);

            return result;
        }

        /// <summary>
        /// Used when the pallet count was edited. The case count becomes pallets times cases per
        /// pallet, and the quantity and cases per pallet follow from it. For example, 2 pallets at
        /// 40 cases is 80 cases, and at 12 units per case that is 960 units.
        /// </summary>
        public CartonCaseManagerResult CalculateByNumberOfPallets(CartonCaseManagerModel model, bool doNotCalculateOrderQty)
        {
            var result = new CartonCaseManagerResult
            {
                CasePack = model.CasePack,
                QtyCasePack = model.QtyCasePack,
                OrderItemQty = model.Qty,
                CasePerPallet = model.CasePerPallet,
                NumberOfPallets = model.NumberOfPallets
            };

            if (result.CasePerPallet.HasValue)
            {
                if (result.NumberOfPallets.HasValue)
                {
                    result.CasePack = result.CasePerPallet * result.NumberOfPallets;
                }
            }

            if (model.CartonCbmRule != null && model.UnitOfMeasure != null && model.CartonCbmRule.IsCaseUomRule())
            {
                // Writes the pallet-derived case count into the caller's model, because
                // CalculateByCasePack reads its inputs from the model and not from this result.
                // Its result is returned as it stands.
                model.CasePack = result.CasePack;

                return CalculateByCasePack(model, doNotCalculateOrderQty);
            }

            // The flag keeps the entered quantity. Otherwise the quantity follows the new case
            // count.
            if (result.QtyCasePack.HasValue && !doNotCalculateOrderQty)
            {
                result.OrderItemQty = result.QtyCasePack * result.CasePack;
            }

            if (result.CasePack.HasValue)
            {
                if (result.CasePack != decimal.Zero)
                {
                    if (result.NumberOfPallets.HasValue)
                    {
                        if (result.NumberOfPallets != decimal.Zero)
                        {
                            // Cases per pallet is read back from cases over pallets. With no
                            // CasePerPallet given, 80 cases on 2 pallets gives 40. If CasePack was
                            // derived above, the same value returns.
                            result.CasePerPallet = result.CasePack / result.NumberOfPallets;
                        }
                    }
                }
            }

            RoundResultModel(result);

            return result;
        }

        /// <summary>
        /// Used when units per case was edited. The case count, or the quantity, and then the
        /// pallets are recomputed around the new units per case. Case-UOM rules are handed to
        /// CalculateByCaseUom.
        /// </summary>
        public CartonCaseManagerResult CalculateByQtyCasePack(CartonCaseManagerModel model, bool doNotCalculateOrderQty)
        {
            // Threshold quantity: an order quantity of one or less, or none, is treated as not yet
            // entered and may be rebuilt from the cases.
            int quantityInCase = 1;

            var result = new CartonCaseManagerResult
            {
                CasePack = model.CasePack,
                QtyCasePack = model.QtyCasePack,
                OrderItemQty = model.Qty,
                CasePerPallet = model.CasePerPallet,
                NumberOfPallets = model.NumberOfPallets
            };

            if (model.CartonCbmRule != null && model.UnitOfMeasure != null && model.CartonCbmRule.IsCaseUomRule())
            {
                return CalculateByCaseUom(model);
            }

            // For cased units, the case count and quantity are left as they are and only the
            // pallets are recomputed.
            var isCasedUom = model.UnitOfMeasure is { IsCased: true };

            // A null or zero units per case skips every derivation, so the result is only rounded.
            if (result.QtyCasePack.HasValue && result.QtyCasePack > decimal.Zero)
            {
                if (!isCasedUom)
                {
                    // For example, quantity 1, 3 cases and 12 per case rebuilds the quantity to
                    // 36. Quantity 100 at 12 per case gives 8.333 cases before rounding. With the
                    // flag set, a quantity of exactly 1 goes to the second branch and gives 1/12
                    // case.
                    if (result.CasePack.HasValue && (!result.OrderItemQty.HasValue || result.OrderItemQty <= quantityInCase) && !doNotCalculateOrderQty)
                    {
                        result.OrderItemQty = result.QtyCasePack * result.CasePack;
                    }
                    else if (result.OrderItemQty >= quantityInCase)
                    {
                        result.CasePack = result.OrderItemQty / result.QtyCasePack;
                    }
                }


                if (result.CasePerPallet.HasValue)
                {
                    if (result.CasePerPallet > decimal.Zero)
                    {
                        result.NumberOfPallets = result.CasePack / result.CasePerPallet;
                    }
                }
            }

            RoundResultModel(result);

            return result;
        }

        /// <summary>
        /// Used when the order quantity was edited. It fills units per case and the case count from
        /// cased units, from the carton rule, or from the existing units per case, and then derives
        /// the pallets.
        /// </summary>
        public CartonCaseManagerResult CalculateCasesByQty(CartonCaseManagerModel model, bool doNotCalculateOrderQty)
        {
            var result = new CartonCaseManagerResult
            {
                CasePack = model.CasePack,
                QtyCasePack = model.QtyCasePack,
                OrderItemQty = model.Qty,
                CasePerPallet = model.CasePerPallet,
                NumberOfPallets = model.NumberOfPallets
            };

            if (model.CartonCbmRule != null && model.UnitOfMeasure != null && model.CartonCbmRule.IsCaseUomRule())
            {
                return CalculateCaseUomByQty(model);
            }

            var isCasedUom = model.UnitOfMeasure is { IsCased: true };

            if (isCasedUom)
            {
                if (!model.Qty.HasValue)
                {
                    // This clears the caller's model only. The result already holds the copied
                    // values, and later checks read the result.
                    model.CasePack = null;
                    model.QtyCasePack = null;
                    model.CasePerPallet = null;
                    model.NumberOfPallets = null;
                }
                else if (model.CaseUnitOfMeasures is { Count: > 0 })
                {
                    // Looks up the entry in CaseUnitOfMeasures for the line's unit. A parent
                    // entry, if any, supplies units per case.
                    var firstLevelUom = model.CaseUnitOfMeasures.FirstOrDefault(x => x.Id == model.UnitOfMeasure.Id);

                    if (firstLevelUom != null)
                    {
                        IUnitOfMeasure parentCaseUom = null;

                        if (firstLevelUom.ParentId != null)
                        {
                            parentCaseUom = model.CaseUnitOfMeasures.FirstOrDefault(x => x.Id == firstLevelUom.ParentId);
                        }

                        // With a parent, for example quantity 3, own Coef 2 and parent Coef 24,
                        // the result is 6 cases of 24. Without a parent, the quantity itself is
                        // the case count and the unit's own Coef is units per case.
                        if (parentCaseUom != null)
                        {
                            result.QtyCasePack = parentCaseUom.Coef;
                            result.CasePack = model.Qty * firstLevelUom.Coef;
                        }
                        else
                        {
                            result.QtyCasePack = firstLevelUom.Coef;
                            result.CasePack = result.OrderItemQty;
                        }
                    }
                }
            }

            // Zero values, as opposed to null ones, are replaced with the rule's units per case
            // and cases per pallet, both in the result and in the caller's model.
            if (model.CartonCbmRule != null && model.Qty.HasValue && result.CasePack == decimal.Zero && result.QtyCasePack == decimal.Zero)
            {
                model.QtyCasePack = result.QtyCasePack = model.CartonCbmRule.UnitsPerCase;
                model.CasePerPallet = result.CasePerPallet = model.CartonCbmRule.CartonPerPallet;
            }

            // When both case figures are null, the carton rule supplies them. DisableRoundUpRule
            // is set on the caller's model so that CalculateByCartonCbmRule does not lift the
            // quantity to whole cases. Only the four case fields are copied back, so the quantity
            // stays as entered.
            if (model.CartonCbmRule != null && model.Qty.HasValue && !result.CasePack.HasValue &&
                !result.QtyCasePack.HasValue)
            {
                model.DisableRoundUpRule = true;

                var calculateResult = CalculateByCartonCbmRule(model, doNotCalculateOrderQty);
                result.CasePack = calculateResult.CasePack;
                result.QtyCasePack = calculateResult.QtyCasePack;
                result.CasePerPallet = calculateResult.CasePerPallet;
                result.NumberOfPallets = calculateResult.NumberOfPallets;
            }
            else
            {
                if (model.Qty.HasValue && result.QtyCasePack > decimal.Zero)
                {
                    if (!isCasedUom)
                    {
                        // For example, quantity 100 at 25 per case gives 4 cases, and at 8 cases
                        // per pallet that is 0.5 pallets. Cased units already set CasePack above.
                        result.CasePack = model.Qty / result.QtyCasePack;
                    }

                    // Cases per pallet falls back to the rule only when the line has none of its
                    // own.
                    if (!result.CasePerPallet.HasValue &&
                        model.CartonCbmRule is { CartonPerPallet: not null })
                    {
                        result.CasePerPallet = model.CartonCbmRule.CartonPerPallet;
                    }

                    if (result.CasePerPallet.HasValue && result.CasePerPallet > decimal.Zero)
                    {
                        result.NumberOfPallets = result.CasePack / result.CasePerPallet;
                    }
                }
                else if (!result.QtyCasePack.HasValue)
                {
                    // With no units per case at all, the case count cannot stand and is cleared. A
                    // zero units per case, or a missing quantity, leaves it as it is.
                    result.CasePack = null;
                }
            }

            RoundResultModel(result);

            return result;
        }

        /// <summary>
        /// Applies a carton rule: it can round the quantity up to whole cases, then takes units per
        /// case and cases per pallet from the rule and derives the cases and pallets. It returns
        /// the copy unchanged when there is no rule or the unit is cased.
        /// </summary>
        public CartonCaseManagerResult CalculateByCartonCbmRule(CartonCaseManagerModel model, bool doNotCalculateOrderQty)
        {
            var result = new CartonCaseManagerResult
            {
                CasePack = model.CasePack,
                QtyCasePack = model.QtyCasePack,
                OrderItemQty = model.Qty,
                CasePerPallet = model.CasePerPallet,
                NumberOfPallets = model.NumberOfPallets
            };

            var isCasedUom = model.UnitOfMeasure is { IsCased: true };

            if (model.CartonCbmRule == null || isCasedUom)
            {
                return result;
            }

            if (model.CartonCbmRule != null && model.UnitOfMeasure != null && model.CartonCbmRule.IsCaseUomRule())
            {
                return CalculateCaseUomByCartonCbmRule(model);
            }

            // Round-up runs only when the rule asks for it and neither DisableRoundUpRule nor the
            // flag forbids it. For example, 50 units at 12 per case is 4.1667 cases, which rounds
            // to 5, giving 60 units. Exact multiples and a null quantity stay unchanged. A null
            // UnitsPerCase divides by 1.
            if (model.CartonCbmRule.RoundUp && !model.DisableRoundUpRule && !doNotCalculateOrderQty)
            {
                var division = result.OrderItemQty.GetValueOrDefault() / model.CartonCbmRule.UnitsPerCase.GetValueOrDefault(decimal.One);
                var roundUp = Math.Ceiling(division);
                var result1 = roundUp > division;

                if (result1)
                {
                    result.OrderItemQty = roundUp * model.CartonCbmRule.UnitsPerCase.GetValueOrDefault(decimal.One);
                }
            }

            result.QtyCasePack = model.CartonCbmRule.UnitsPerCase;
            result.CasePerPallet = model.CartonCbmRule.CartonPerPallet;

            // A new model is passed, so this call does not touch the caller's model. Only CasePack
            // and NumberOfPallets are taken from it, and the quantity and rule figures set here
            // are kept.
            var calculateResult = CalculateByQtyCasePack(new CartonCaseManagerModel
            {
                QtyCasePack = result.QtyCasePack,
                CasePack = result.CasePack,
                Qty = result.OrderItemQty,
                CasePerPallet = result.CasePerPallet,
                NumberOfPallets = result.NumberOfPallets,
                UnitOfMeasure = model.UnitOfMeasure,
                CaseUnitOfMeasures = model.CaseUnitOfMeasures,
                CartonCbmRule = model.CartonCbmRule
            }, doNotCalculateOrderQty);

            result.CasePack = calculateResult.CasePack;
            result.NumberOfPallets = calculateResult.NumberOfPallets;

            RoundResultModel(result);

            return result;
        }

        /// <summary>
        /// Converts a quantity into cases under a case-UOM rule and takes units per case and cases
        /// per pallet from the rule. If the line's unit is not the rule's case unit, the quantity
        /// is first scaled by the unit's Coef: Coef 2, quantity 30 and QtyInCaseUom 6 give 10
        /// cases.
        /// </summary>
        public CartonCaseManagerResult CalculateCaseUomByQty(CartonCaseManagerModel model)
        {
            var result = new CartonCaseManagerResult
            {
                CasePack = model.CasePack,
                QtyCasePack = model.QtyCasePack,
                OrderItemQty = model.Qty,
                CasePerPallet = model.CasePerPallet,
                NumberOfPallets = model.NumberOfPallets
            };

            if (model.UnitOfMeasure == null || model.CartonCbmRule == null || !model.CartonCbmRule.IsCaseUomRule())
            {
                return result;
            }

            result.QtyCasePack = model.CartonCbmRule.UnitsPerCase;
            result.CasePerPallet = model.CartonCbmRule.CartonPerPallet;

            if (result.OrderItemQty.HasValue)
            {
                if (model.UnitOfMeasure.Id == model.CartonCbmRule.CaseUnitOfMeasureId)
                {
                    result.CasePack = result.OrderItemQty.Value / model.CartonCbmRule.QtyInCaseUom.Value;
                }
                else
                {
                    result.CasePack = model.UnitOfMeasure.Coef * result.OrderItemQty.Value / model.CartonCbmRule.QtyInCaseUom.Value;
                }
            }

            // Stores the case count in the caller's model because CalculateByCasePallet reads the
            // model. That method divides by the model's CasePerPallet, and only its
            // NumberOfPallets is used.
            model.CasePack = result.CasePack;

            var casePalletResult = CalculateByCasePallet(model);
            result.NumberOfPallets = casePalletResult.NumberOfPallets;

            RoundResultModel(result);

            return result;
        }

        /// <summary>
        /// The case count is the quantity divided by QtyInCaseUom, with no scaling by the unit's
        /// Coef. A null quantity gives a null case count, and the pallet count then becomes null as
        /// well.
        /// </summary>
        public CartonCaseManagerResult CalculateByCaseUom(CartonCaseManagerModel model)
        {
            var result = new CartonCaseManagerResult
            {
                CasePack = model.CasePack,
                QtyCasePack = model.QtyCasePack,
                OrderItemQty = model.Qty,
                CasePerPallet = model.CasePerPallet,
                NumberOfPallets = model.NumberOfPallets
            };

            if (model.UnitOfMeasure == null || model.CartonCbmRule == null || !model.CartonCbmRule.IsCaseUomRule())
            {
                return result;
            }

            result.QtyCasePack = model.CartonCbmRule.UnitsPerCase;
            result.CasePerPallet = model.CartonCbmRule.CartonPerPallet;
            result.CasePack = result.OrderItemQty / model.CartonCbmRule.QtyInCaseUom.Value;

            if (result.CasePerPallet.HasValue && result.CasePerPallet > decimal.Zero)
            {
                result.NumberOfPallets = result.CasePack / result.CasePerPallet;
            }

            RoundResultModel(result);

            return result;
        }

        /// <summary>
        /// Builds a new model with the rule's figures and a case count of 1, then hands off to
        /// CalculateCaseUomByQty. That method replaces the 1 whenever Qty has a value, so the 1
        /// remains only when Qty is null. The caller's model is not changed.
        /// </summary>
        public CartonCaseManagerResult CalculateCaseUomByCartonCbmRule(CartonCaseManagerModel model)
        {
            var result = new CartonCaseManagerResult
            {
                CasePack = model.CasePack,
                QtyCasePack = model.QtyCasePack,
                OrderItemQty = model.Qty,
                CasePerPallet = model.CasePerPallet,
                NumberOfPallets = model.NumberOfPallets
            };

            if (model.UnitOfMeasure != null && model.CartonCbmRule != null && model.CartonCbmRule.IsCaseUomRule())
            {
                result.QtyCasePack = model.CartonCbmRule.UnitsPerCase;
                result.CasePerPallet = model.CartonCbmRule.CartonPerPallet;
                result.CasePack = 1;

                return CalculateCaseUomByQty(new CartonCaseManagerModel
                {
                    QtyCasePack = result.QtyCasePack,
                    CasePack = result.CasePack,
                    Qty = result.OrderItemQty,
                    CasePerPallet = result.CasePerPallet,
                    NumberOfPallets = result.NumberOfPallets,
                    UnitOfMeasure = model.UnitOfMeasure,
                    CaseUnitOfMeasures = model.CaseUnitOfMeasures,
                    CartonCbmRule = model.CartonCbmRule
                });
            }

            return result;
        }

        /// <summary>
        /// Returns null without a quantity. With no rule set, it picks the rule whose UnitsPerCase
        /// matches QtyCasePack, or the default rule when QtyCasePack is null, and stores it in the
        /// caller's model. If QtyCasePack has no match, the rule stays null.
        /// </summary>
        public decimal? CalculateCbm(CartonCaseManagerModel model)
        {
            decimal? result = null;

            if (!model.Qty.HasValue)
            {
                return result;
            }

            if (model.CartonCbmRule == null && model.AllCartonCbmRules is { Count: > 0 })
            {
                var defaultRule = model.AllCartonCbmRules.FirstOrDefault(x => x.IsDefault);

                if (model.QtyCasePack.HasValue)
                {
                    model.CartonCbmRule = model.AllCartonCbmRules.FirstOrDefault(x => x.UnitsPerCase == model.QtyCasePack);
                }
                else if (defaultRule != null && !model.QtyCasePack.HasValue)
                {
                    model.CartonCbmRule = defaultRule;
                }
            }

            // Carton CBM is used only when the rule's units per case equals the line's: 4 cases at
            // 0.05 is 0.2. Otherwise the result is the quantity times ItemTotalCartonCBM, or null.
            if (model.CartonCbmRule is { CartonCBM: not null } && model.QtyCasePack == model.CartonCbmRule.UnitsPerCase && model.CasePack.HasValue)
            {
                result = RoundHelper.RoundСbm(model.CasePack.Value * model.CartonCbmRule.CartonCBM.Value);
            }
            else if(model.ItemTotalCartonCBM.HasValue)
            {
                result = RoundHelper.RoundСbm(model.Qty.Value * model.ItemTotalCartonCBM.Value);
            }

            return result;
        }

        /// <summary>
        /// Chooses the rule just as CalculateCbm does, including writing it into the caller's
        /// model. The weight is cases times CartonWeight when units per case match, otherwise
        /// quantity times ItemWeight, or null.
        /// </summary>
        public decimal? CalculateWeight(CartonCaseManagerModel model)
        {
            decimal? result = null;

            if (!model.Qty.HasValue)
            {
                return result;
            }

            if (model.CartonCbmRule == null && model.AllCartonCbmRules is { Count: > 0 })
            {
                var defaultRule = model.AllCartonCbmRules.FirstOrDefault(x => x.IsDefault);

                if (model.QtyCasePack.HasValue)
                {
                    model.CartonCbmRule = model.AllCartonCbmRules.FirstOrDefault(x => x.UnitsPerCase == model.QtyCasePack);
                }
                else if (defaultRule != null && !model.QtyCasePack.HasValue)
                {
                    model.CartonCbmRule = defaultRule;
                }
            }
            
            if (model.CartonCbmRule is { CartonWeight: not null } && model.QtyCasePack == model.CartonCbmRule.UnitsPerCase && model.CasePack.HasValue)
            {
                result = RoundHelper.RoundWeight(model.CasePack.Value * model.CartonCbmRule.CartonWeight.Value);
            }
            else if (model.ItemWeight.HasValue)
            {
                result = RoundHelper.RoundWeight(model.Qty.Value * model.ItemWeight.Value);
            }

            return result;
        }

        public decimal? CalculateRateByPieces(CartonCaseManagerModel model)
        {
            if (model.RatePerPiece.HasValue && model.PiecesPerUnit.HasValue)
            {
                // Rate per unit from the rate per piece: 0.5 per piece at 12 pieces per unit gives
                // 6.
                return model.RatePerPiece.Value * model.PiecesPerUnit.Value;
            }

            return null;
        }

        public decimal? CalculateQtyByPieces(CartonCaseManagerModel model)
        {
            if (model.PiecesPerUnit.HasValue && model.PiecesQty.HasValue && model.PiecesPerUnit != decimal.Zero)
            {
                // Zero pieces per unit returns null instead of dividing. For example, 36 pieces at
                // 12 per unit gives 3 units.
                return model.PiecesQty.Value / model.PiecesPerUnit.Value;
            }
            
            return null;
        }

        public decimal? CalculatePiecesByQty(CartonCaseManagerModel model)
        {
            if (model.PiecesPerUnit.HasValue && model.Qty.HasValue)
            {
                // The inverse of CalculateQtyByPieces: 3 units at 12 pieces each is 36 pieces.
                return model.PiecesPerUnit.Value * model.Qty.Value;
            }
            
            return null;
        }

        public decimal? CalculateRatePerPiece(CartonCaseManagerModel model)
        {
            decimal? result = null;

            if (model.Rate.HasValue && model.PiecesPerUnit.HasValue && model.PiecesPerUnit != decimal.Zero)
            {
                // Rate 6 at 12 pieces per unit gives 0.5 per piece. A zero divisor returns null.
                result = model.Rate.Value / model.PiecesPerUnit.Value;
            }

            return result;
        }

        /// <summary>
        /// Snaps the caller's Qty to whole cases using CheckRoundUpOrDown, then recomputes with
        /// doNotCalculateOrderQty set so the snapped quantity is kept. For example, at 12 per case,
        /// 50 becomes 60, while 48.1 (4.008 cases) drops to 48.
        /// </summary>
        public CartonCaseManagerResult Roundup(CartonCaseManagerModel model)
        {
            CartonCaseManagerResult result;

            if (model.CartonCbmRule != null && model.CartonCbmRule.IsCaseUomRule())
            {
                // Under a case-UOM rule the case count comes from QtyInCaseUom and goes through
                // RoundHelper.RoundLongQty before the round-up check.
                var longQty = RoundHelper.RoundLongQty(model.Qty.GetValueOrDefault() / model.CartonCbmRule.QtyInCaseUom.GetValueOrDefault(decimal.One));
                var roundQty = CheckRoundUpOrDown(longQty);

                if (longQty != roundQty)
                {
                    // When QtyInCaseUom is null, the multiplier falls back to one, matching the
                    // divisor.
                    model.Qty = roundQty * model.CartonCbmRule.QtyInCaseUom.GetValueOrDefault(decimal.One);
                }
            }
            else
            {
                var qtyCases = model.Qty.GetValueOrDefault() / model.QtyCasePack.GetValueOrDefault(decimal.One);
                var roundUpDownQtyCase = CheckRoundUpOrDown(qtyCases);

                if (qtyCases != roundUpDownQtyCase)
                {
                    model.Qty = roundUpDownQtyCase * model.QtyCasePack.GetValueOrDefault(decimal.One);
                }
            }
            
            result = CalculateByQtyCasePack(model, true);
            RoundResultModel(result);

            return result;
        }

        /// <summary>
        /// Truncates toward zero with the int cast, then rounds up when the dropped fraction is at
        /// least 0.01. A negative value such as -2.5 has a negative fraction, so it returns -2.
        /// Values outside the int range make the cast throw OverflowException.
        /// </summary>
        private decimal CheckRoundUpOrDown(decimal qtyCases)
        {
            decimal result = default;
            
            var intQty = (int)qtyCases;
            
            if (qtyCases == decimal.Zero)
            {
                return decimal.Zero;
            }

            if (qtyCases != decimal.Zero)
            {
                result = qtyCases - intQty;
            }

            if (result >= MinDifferenceToRoundUp)
            {
                return Math.Ceiling(qtyCases);
            }

            return intQty;
        }

        /// <summary>
        /// Final step of every Calculate method. Null fields are skipped, cases per pallet goes
        /// through RoundQtyPerCase, and the other four fields go through RoundLongQty.
        /// </summary>
        private void RoundResultModel(CartonCaseManagerResult model)
        {
            if (model == null)
            {
                return;
            }

            if (model.OrderItemQty.HasValue)
            {
                model.OrderItemQty = RoundHelper.RoundLongQty(model.OrderItemQty.Value);
            }

            if (model.QtyCasePack.HasValue)
            {
                model.QtyCasePack = RoundHelper.RoundLongQty(model.QtyCasePack.Value);
            }

            if (model.CasePack.HasValue)
            {
                model.CasePack = RoundHelper.RoundLongQty(model.CasePack.Value);
            }

            if (model.CasePerPallet.HasValue)
            {
                model.CasePerPallet = RoundHelper.RoundQtyPerCase(model.CasePerPallet.Value);
            }

            if (model.NumberOfPallets.HasValue)
            {
                model.NumberOfPallets = RoundHelper.RoundLongQty(model.NumberOfPallets.Value);
            }
        }
    }
}
