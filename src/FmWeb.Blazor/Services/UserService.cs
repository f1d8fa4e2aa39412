/*
 * Checks login credentials for two kinds of account. On a match it builds an identity object, and
 * otherwise it returns null. Drivers are looked up in a per-tenant database context, built on each
 * call from the tenant id, configuration and logger factory. That context is disposed when the
 * method returns. Users are looked up in the shared system context injected at construction.
 * Neither method writes to the database.
 */
using ClientDb;

using FmWeb.Blazor.Factories;
using FmWeb.Blazor.Interfaces;
using FmWeb.Blazor.Models.Identities;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

using SystemDb;

using System;
using System.Threading.Tasks;

namespace FmWeb.Blazor.Services
{
    public class UserService : IUserService
    {
        private readonly FpSystemContext systemContext;
        private readonly IConfiguration configuration;
        private readonly ILoggerFactory loggerFactory;

        public UserService(FpSystemContext systemContext, IConfiguration configuration, ILoggerFactory loggerFactory)
        {
            this.systemContext = systemContext;
            this.configuration = configuration;
            this.loggerFactory = loggerFactory;
        }

        public async Task<DriverIdentity> ValidateDriver(int tenantId, int driverId, string password)
        {
            using Flottenmanager001Context tenantDb = DbContextFactory.GetFlottenmanager001Context(tenantId, configuration, loggerFactory);

            // Id and password must match exactly. A driver whose Inaktiv is null or false passes,
            // and only an explicit true excludes the record.
            Fahrer? driver = await tenantDb.Fahrers.FirstOrDefaultAsync(x => x.Id == driverId && x.Kennwort == password && x.Inaktiv != true);

            if(driver == null)
            {
                // No matching driver yields null rather than an exception.
                return null;
            }
            else
            {
                // Initials join the first letter of Vorname and of Name. Math.Min keeps an empty
                // string from throwing, and a null part contributes nothing, e.g. Vorname "Max"
                // with Name null gives "M". A null ResManager counts as false.
                DriverIdentity driverIdentity = new()
                {
                    DisplayName = driver.DisplayName,
                    Id = driver.Id,
                    Initials = driver.Vorname?.Substring(0, Math.Min(1, driver.Vorname.Length)) + driver.Name?.Substring(0, Math.Min(1, driver.Name.Length)),
                    IsWebResManager = driver.ResManager ?? false,
                    TenantId = tenantId,
                    LocationId = driver.IdStandort
                };
                return driverIdentity;
            }
        }

        public async Task<UserIdentity> ValidateUser(int tenantId, int driverId, string password)
        {
            // The query never uses tenantId. driverId is compared against Kartnr, and tenantId is
            // only copied into the identity.
            Benutzer? user = await systemContext.Benutzers.FirstOrDefaultAsync(x => x.Kartnr == driverId && x.Kennwort == password);

            if (user == null)
            {
                return null;
            }
            else
            {
                // DisplayName and Initials both come from Benutzer1, and Id comes from the card
                // number.
                UserIdentity driverIdentity = new()
                {
                    DisplayName = user.Benutzer1,
                    Id = user.Kartnr,
                    Initials = user.Benutzer1.Substring(0, 1) ?? "",
                    TenantId = tenantId
                };
                return driverIdentity;
            }
        }
    }
}
