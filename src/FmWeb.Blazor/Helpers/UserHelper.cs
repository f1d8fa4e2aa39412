/*
 * Reads the location ids linked to one user within one tenant from BenutzerStandortes. It loads
 * them into an array, so a caller can test membership against them in a later query.
 */
using SystemDb;
using FmWeb.Blazor.Models;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using BlazorDownloadFile;

namespace FmWeb.Blazor.Helpers
{
    public static class UserHelper
    {
        public static async Task<IEnumerable<int>> GetAllAllowedLocationIdsForUser(SystemDb.FpSystemContext systemContext, int tenantId, int userId)
        {
            return await systemContext.BenutzerStandortes.Where(x => x.IdBenutzer == userId && x.IdMandant == tenantId).Select(x => x.IdStandort).ToArrayAsync();
        }
    }
}
