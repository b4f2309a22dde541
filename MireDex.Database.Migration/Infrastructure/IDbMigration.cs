/*
 * A migration exposes its SQL script text and a Migrate action.
 */
namespace MireDex.Database.Migration.Infrastructure
{
    public interface IDbMigration
	{
		string SqlScript { get; }

		void Migrate();
	}
}
