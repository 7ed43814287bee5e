using System.Data.Common;
using System.Data.Entity;
using System.IO;

namespace Resto.Front.Api.JustEatPlugin.Service.Storages
{
	/// <summary>
	/// The plug-in's own store: a SQL Server Compact file in the plug-in's folder, created on first
	/// use. The provider is the one DBContextConfig registers.
	/// </summary>
	[DbConfigurationType(typeof(DBContextConfig))]
	internal class PluginDbContext : DbContext
	{
		internal static readonly string DatabaseFile = Path.Combine(Path.GetDirectoryName(typeof(PluginDbContext).Assembly.Location), "JustEatPlugin.sdf");

		public PluginDbContext() : base(CreateConnection(), true)
		{
		}

		public DbSet<DeliveryOrder> DeliveryOrders { get; set; }

		private static DbConnection CreateConnection()
		{
			var connection = DbProviderFactories.GetFactory("System.Data.SqlServerCe.4.0").CreateConnection();
			connection.ConnectionString = "Data Source=" + DatabaseFile;
			return connection;
		}
	}
}
