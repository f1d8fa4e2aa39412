/*
 * Base class for driver pages. It reads the signed-in driver's identity from the cascading
 * DriverLayout and uses that identity's TenantId to build tenant EF contexts through
 * DbContextFactory. Contexts requested by function key are cached, so pages sharing a key reuse
 * one context. Dispose releases TenantDb and every cached context.
 */
using ClientDb;
using FmWeb.Blazor.Factories;
using FmWeb.Blazor.Interfaces;
using FmWeb.Blazor.Models.Identities;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using SystemDb;
using System;
using System.Collections.Generic;

namespace FmWeb.Blazor.Shared.Drivers
{
    public class DriverIdentityComponentBase : ComponentBase, IDisposable
    {
        /// <summary>
        /// Identity reads through this parameter, so both context getters need the layout to be set
        /// before they run.
        /// </summary>
        [CascadingParameter]
        public DriverLayout DriverLayout { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        public IConfiguration Configuration { get; set; }

        [Inject]
        public FpSystemContext FpSystemContext { get; set; }

        /// <summary>
        /// Zugriff auf die Mandanten-Dbs, je Funktionsschlüssel ein Kontext
        /// </summary>
        private Dictionary<string, Flottenmanager001Context> TenantDbContexts { get; set; } = new Dictionary<string, Flottenmanager001Context>();

        /// <summary>
        /// Zugriff auf genau eine Mandanten-Db
        /// </summary>
        public Flottenmanager001Context TenantDb { get; set; }

        /// <summary>
        /// Identität des angemeldeten Fahrers.
        /// </summary>
        public DriverIdentity Identity => DriverLayout.Identity;

        [Inject]
        public ILoggerFactory LoggerFactory { get; set; }

        [Inject]
        public FmWeb.Blazor.Interfaces.IToast Toast { get; set; }

        public void Dispose()
        {
            // The null check and the reset below let Dispose run again without touching an already
            // disposed TenantDb.
            if (TenantDb != null)
            {
                TenantDb.Dispose();
                TenantDb = null;
            }

            // Contexts from GetNewTenantDbContextWithoutTracking never enter this dictionary, so
            // they are not disposed here.
            foreach (var tenantDbContext in TenantDbContexts)
            {
                tenantDbContext.Value.Dispose();
            }
        }

        /// <summary>
        /// Liefert den EF-Kontext zum Funktionsschlüssel; legt ihn beim ersten Aufruf an.
        /// </summary>
        public Flottenmanager001Context GetNewTenantDbContext(string functionKey)
        {
            // A repeated key returns the cached instance, so all callers using one key share one
            // change tracker.
            if (TenantDbContexts.TryGetValue(functionKey, out var context))
            {
                return context;
            }

            var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);

            // Add cannot hit a duplicate key here, because the lookup above already returned for
            // any existing key.
            TenantDbContexts.Add(functionKey, tenantDb);

            return tenantDb;
        }


        /// <summary>
        /// Liefert einen neuen, nicht zwischengespeicherten EF-Kontext.
        /// </summary>
        public Flottenmanager001Context GetNewTenantDbContextWithoutTracking()
        {
            // The new context is never cached, so the caller owns it and must dispose it.
            var tenantDb = DbContextFactory.GetFlottenmanager001Context(Identity.TenantId, Configuration, LoggerFactory);

            return tenantDb;
        }



    }
}
