// Stand-in for EntityFramework.SqlServerCompact (not served by any registry here): the provider
// services EF6 uses for "System.Data.SqlServerCe.4.0", handing on to SQLite's EF6 provider. The
// connection factory for that invariant name is SQLite's, registered in the plug-in's config.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace System.Data.Entity.SqlServerCompact
{
    public sealed class SqlCeProviderServices : DbProviderServices
    {
        public static readonly SqlCeProviderServices Instance = new SqlCeProviderServices();

        private static readonly DbProviderServices Sqlite = (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices));
        private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;

        private SqlCeProviderServices() { }

        /// <summary>SQLite's EF6 provider asks last_rows_affected(), which Debian's libsqlite3 names changes().</summary>
        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest manifest, DbCommandTree tree)
        {
            var command = Sqlite.CreateCommandDefinition(manifest, tree).CreateCommand();
            command.CommandText = command.CommandText.Replace("last_rows_affected()", "changes()");
            return Sqlite.CreateCommandDefinition(command);
        }

        public override DbCommandDefinition CreateCommandDefinition(DbCommand prototype) => Sqlite.CreateCommandDefinition(prototype);

        protected override string GetDbProviderManifestToken(DbConnection connection) => Sqlite.GetProviderManifestToken(connection);

        protected override void SetDbParameterValue(DbParameter parameter, TypeUsage parameterType, object value) => Sqlite.SetParameterValue(parameter, parameterType, value);

        /// <summary>
        /// Built here: SQLite's EF6 provider builds it through a method System.Data.SQLite 2.0.4 no
        /// longer has. Guids are compared as blobs, as the connection stores them.
        /// </summary>
        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            var type = typeof(SQLiteProviderFactory).Assembly.GetType("System.Data.SQLite.EF6.SQLiteProviderManifest", true);
            var manifest = FormatterServices.GetUninitializedObject(type);
            var xml = (XmlReader)type.GetMethod("GetProviderManifest", Any).Invoke(null, null);
            typeof(DbXmlEnabledProviderManifest).GetConstructor(Any, null, new[] { typeof(XmlReader) }, null).Invoke(manifest, new object[] { xml });
            var token = (string)type.GetMethod("GetProviderManifestToken", Any).Invoke(null, new object[] { manifestToken });
            if (token.IndexOf("BinaryGUID", StringComparison.OrdinalIgnoreCase) < 0)
                token += ";BinaryGUID=True";
            var options = typeof(SQLiteConnection).GetMethod("ParseConnectionString", Any, null, new[] { typeof(string), typeof(bool), typeof(bool), typeof(bool) }, null)
                .Invoke(null, new object[] { token, false, true, false });
            type.GetMethod("SetFromOptions", Any).Invoke(manifest, new[] { options });
            return (DbProviderManifest)manifest;
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection) =>
            File.Exists(new SQLiteConnectionStringBuilder(connection.ConnectionString).DataSource)
            && Execute(connection, "SELECT count(*) FROM sqlite_master WHERE type='table'", command => Convert.ToInt64(command.ExecuteScalar()) > 0);

        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection) =>
            Execute(connection, DbCreateDatabaseScript(null, storeItemCollection), command => command.ExecuteNonQuery());

        /// <summary>
        /// Unlike the library's class, which writes SQL Server Compact DDL, this emits one SQLite
        /// CREATE TABLE per entity set, with only columns, NOT NULL and a primary key. A single
        /// store-generated key becomes INTEGER PRIMARY KEY AUTOINCREMENT, and any other key becomes
        /// a table-level PRIMARY KEY ("A", "B") clause.
        /// </summary>
        protected override string DbCreateDatabaseScript(string providerManifestToken, StoreItemCollection storeItemCollection) =>
            string.Concat(storeItemCollection.GetItems<EntityContainer>().SelectMany(container => container.BaseEntitySets.OfType<EntitySet>()).Select(set =>
            {
                var keys = set.ElementType.KeyMembers.Select(k => k.Name).ToList();
                var columns = set.ElementType.Properties.Select(p => keys.Count == 1 && keys[0] == p.Name && p.IsStoreGeneratedIdentity
                    ? $"\"{p.Name}\" INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL"
                    : $"\"{p.Name}\" {p.TypeName}{(p.Nullable ? "" : " NOT NULL")}").ToList();
                if (!columns.Any(c => c.Contains("PRIMARY KEY")))
                    columns.Add("PRIMARY KEY (" + string.Join(", ", keys.Select(k => $"\"{k}\"")) + ")");
                return $"CREATE TABLE \"{set.Table ?? set.Name}\" ({string.Join(", ", columns)});\n";
            }));

        protected override void DbDeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            SQLiteConnection.ClearAllPools();
            File.Delete(new SQLiteConnectionStringBuilder(connection.ConnectionString).DataSource);
        }

        private static T Execute<T>(DbConnection connection, string sql, Func<DbCommand, T> run)
        {
            var wasClosed = connection.State != ConnectionState.Open;
            if (wasClosed)
                connection.Open();
            try
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    return run(command);
                }
            }
            finally
            {
                if (wasClosed)
                    connection.Close();
            }
        }
    }
}
