/*
 * Distinguishes initialization migrations from patch migrations, which the loader reads from
 * separate folders.
 */
namespace MireDex.Database.Migration.Infrastructure
{
	public enum MigrationType
	{
		Initialization,
		Patch
	}
}
