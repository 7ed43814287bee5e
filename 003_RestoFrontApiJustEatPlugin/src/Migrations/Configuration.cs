/*
 * Entity Framework migrations configuration for PluginDbContext: automatic migrations are off, so
 * schema changes need explicit migrations, and nothing is seeded.
 */
namespace Resto.Front.Api.JustEatPlugin.Migrations
{
	using System.Data.Entity.Migrations;

	using Resto.Front.Api.JustEatPlugin.Service.Storages;

	internal sealed class Configuration : DbMigrationsConfiguration<PluginDbContext>
	{
		public Configuration()
		{
			AutomaticMigrationsEnabled = false;
			// Migration history rows are matched by this key, so changing it breaks the link to
			// existing history.
			ContextKey = "Resto.Front.Api.JustEatPlugin.Service.Storages.PluginDbContext";
		}

		protected override void Seed(PluginDbContext context)
		{
		}
	}
}
