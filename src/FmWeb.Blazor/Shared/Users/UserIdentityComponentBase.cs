/*
 * Base class for user components. It reads the identity and settings from the cascading UserLayout
 * and injects services. It also creates tenant database contexts, caches them under a key the
 * caller chooses, and disposes them with the component.
 */
using FmWeb.Blazor.Factories;
using FmWeb.Blazor.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;

namespace FmWeb.Blazor.Shared.Users
{
    public class UserIdentityComponentBase : ComponentBase, IDisposable
    {
        [CascadingParameter]
        protected UserLayout UserLayout { get; set; } = null!;

        [Inject]
        public NavigationManager NavigationManager { get; set; } = null!;

        [Inject]
        public IConfiguration Configuration { get; set; } = null!;

        [Inject]
        public SystemDb.FpSystemContext FpSystemContext { get; set; } = null!;

        public ClientDb.Flottenmanager001Context TenantDb { get; set; } = null!;

        /// <summary>
        /// UserLayout is only set by cascading, so reading this before the layout is supplied
        /// throws a NullReferenceException.
        /// </summary>
        public FmWeb.Blazor.Models.Identities.UserIdentity Identity => this.UserLayout.Identity;

        [Inject]
        public Microsoft.Extensions.Logging.ILoggerFactory LoggerFactory { get; set; } = null!;

        private Dictionary<string, ClientDb.Flottenmanager001Context> TenantDbContexts { get; set; } = new();

        /// <summary>
        /// Disposes the single TenantDb and then every cached context from GetNewTenantDbContext.
        /// </summary>
        public void Dispose()
        {
            if (this.TenantDb is not null) { this.TenantDb.Dispose(); this.TenantDb = null!; }
            foreach (var dbContext in this.TenantDbContexts)
            {
                dbContext.Value.Dispose();
            }
        }

        /// <summary>
        /// A second call with the same key returns the same cached context rather than a new one. A
        /// new key builds a context for Identity.TenantId and keeps it until Dispose.
        /// </summary>
        public ClientDb.Flottenmanager001Context GetNewTenantDbContext(string functionKey)
        {
            if (this.TenantDbContexts.TryGetValue(functionKey, out var dbContext))
            {
                return dbContext;
            }
            var newDbContext = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);
            TenantDbContexts.Add(functionKey, newDbContext);
            return newDbContext;
        }

        public FmSettings FmSettings => this.UserLayout.FmSettings;

        [Inject]
        public Interfaces.IToast Toast { get; set; } = null!;
    }
}
