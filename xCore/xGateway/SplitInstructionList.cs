using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace xCore.xGateway
{
    /// <summary>
    /// A JSON-serializable list of split instructions, able to pick out the legs that go to
    /// merchants other than the given one.
    /// </summary>
    public class SplitInstructionList : List<SplitInstruction>, ISerializable
    {
        private IEnumerable<SplitInstruction> _transferInstructions;

        public void Deserialize(string data)
        {
            try
            {
                // Parsed items are appended, so calling this twice on one list keeps the earlier
                // items.
                AddRange(solvodexExtensions.DeserializeJSON<SplitInstructionList>(data));
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                modLogger.Logger.LogException(ex2, "Deserialize");
                // Any parse failure is logged and rethrown as InvalidJsonException, so callers see
                // one exception type for bad input.
                throw new InvalidJsonException("Invalid xSplitInstruction format");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "Deserialize");
            }
        }

        public string Serialize()
        {
            return solvodexExtensions.ToJSON(this);
        }

        /// <summary>
        /// Returns the instructions whose xMid differs from belvilixMid, compared without regard to
        /// case.
        /// </summary>
        public IEnumerable<SplitInstruction> TransferInstructions(string belvilixMid)
        {
            try
            {
                modLogger.Logger.Log("Enter", "TransferInstructions");
                // The filter is built on the first call and then reused, so later calls ignore
                // their belvilixMid argument. The query is lazy, so it still reflects items added
                // after that first call.
                if (_transferInstructions == null)
                {
                    _transferInstructions = this.Where((SplitInstruction x) => Operators.CompareString(x.xMid, belvilixMid, TextCompare: true) != 0);
                }
                return _transferInstructions;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                modLogger.Logger.LogException(ex2, "TransferInstructions");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "TransferInstructions");
            }
        }
    }
}
