/*
 * Builds a new SQL Server Flottenmanager001Context for one tenant. It fills the
 * TenantContextTemplate connection string with the tenant id formatted to at least three digits (7
 * becomes 007) and attaches the given logger factory. The caller owns the returned context.
 */
using ClientDb;
using FmWeb.Blazor.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace FmWeb.Blazor.Factories
{
    public static class DbContextFactory
    {
        public static Flottenmanager001Context GetFlottenmanager001Context(int tenantId, IConfiguration configuration, ILoggerFactory logger)
        {
            var optionsBuilder = new DbContextOptionsBuilder<Flottenmanager001Context>();
            optionsBuilder.UseSqlServer(string.Format(configuration.GetConnectionString("TenantContextTemplate"), tenantId.ToString("000")));
            optionsBuilder.UseLoggerFactory(logger);
            return new Flottenmanager001Context(optionsBuilder.Options);
        }


    }
}
