// Stand-in for Microsoft.EntityFrameworkCore.SqlServer: SQL Server does not run here, so
// UseSqlServer hands the connection string on to EF Core's SQLite provider, and the SQL Server
// model option IsClustered (meaningless to SQLite) is accepted and ignored.
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore
{
    public static class SqlServerDbContextOptionsExtensions
    {
        public static DbContextOptionsBuilder UseSqlServer(this DbContextOptionsBuilder optionsBuilder, string connectionString)
            => optionsBuilder.UseSqlite(connectionString);

        public static DbContextOptionsBuilder<TContext> UseSqlServer<TContext>(this DbContextOptionsBuilder<TContext> optionsBuilder, string connectionString)
            where TContext : DbContext
            => optionsBuilder.UseSqlite(connectionString);
    }

    public static class SqlServerKeyBuilderExtensions
    {
        public static KeyBuilder IsClustered(this KeyBuilder keyBuilder, bool clustered = true) => keyBuilder;
    }
}
