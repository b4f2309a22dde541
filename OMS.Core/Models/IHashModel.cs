/*
 * Declares hash identity and hash text members; view parameters are optional for CalculateHash.
 */
using MireDex.Client.Utils;

namespace OMS.Core.Models;

public interface IHashModel
{
	object GetHashId(ViewParams viewParams);
	object GetHashId();

	string GetHash();

	string CalculateHash(ViewParams? viewParams = null);
}
