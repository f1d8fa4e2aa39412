// Stand-in for Microsoft.EntityFrameworkCore.SqlServer: SQL Server does not run here, so
// UseSqlServer hands the connection string on to EF Core's SQLite provider, and the SQL Server
// model option IsClustered (meaningless to SQLite) is accepted and ignored.
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore
{
    public static class SqlServerDbContextOptionsExtensions
    {
        public static DbContextOptionsBuilder UseSqlServer(this DbContextOptionsBuilder optionsBuilder, string connectionString)
            => optionsBuilder.UseSqlite(connectionString).AddInterceptors(AsyncCommandInterceptor.Instance);

        public static DbContextOptionsBuilder<TContext> UseSqlServer<TContext>(this DbContextOptionsBuilder<TContext> optionsBuilder, string connectionString)
            where TContext : DbContext
            => optionsBuilder.UseSqlite(connectionString).AddInterceptors(AsyncCommandInterceptor.Instance);
    }

    /// <summary>
    /// SQLite completes its "async" commands synchronously, while a database server answers later.
    /// Callers rely on that (a Blazor page's awaited query lets the first render happen), so each
    /// async command here first yields, as a round trip to a server would.
    /// </summary>
    public sealed class AsyncCommandInterceptor : DbCommandInterceptor
    {
        public static readonly AsyncCommandInterceptor Instance = new();

        public override async ValueTask<InterceptionResult<DbDataReader>> ReaderExecutingAsync(DbCommand command, CommandEventData eventData, InterceptionResult<DbDataReader> result, CancellationToken cancellationToken = default)
        {
            await Task.Yield();
            return result;
        }

        public override async ValueTask<InterceptionResult<int>> NonQueryExecutingAsync(DbCommand command, CommandEventData eventData, InterceptionResult<int> result, CancellationToken cancellationToken = default)
        {
            await Task.Yield();
            return result;
        }

        public override async ValueTask<InterceptionResult<object>> ScalarExecutingAsync(DbCommand command, CommandEventData eventData, InterceptionResult<object> result, CancellationToken cancellationToken = default)
        {
            await Task.Yield();
            return result;
        }
    }

    public static class SqlServerKeyBuilderExtensions
    {
        public static KeyBuilder IsClustered(this KeyBuilder keyBuilder, bool clustered = true) => keyBuilder;
    }
}
