/*
 * Read-only view of one migration with its version and transaction flag.
 */
using System;

namespace MireDex.Database.Migration.Infrastructure
{
	public interface IMigrationInfo
	{
		string Version { get; }
		bool TransactionalBehaviour { get; }
		IDbMigration Migration { get; }
	}
}
