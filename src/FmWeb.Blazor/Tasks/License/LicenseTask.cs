/*
 * Runs a repeating background job that loads settings and the single registration row from the
 * system database. It then either registers the installation with a license portal or re-checks
 * the stored license, and writes the resulting status back to that row. Registration takes license
 * data from a local LicenseData.json file or from a POST to the portal, replaces all stored
 * license rows, and re-signs each one with an MD5 hash. The check recomputes the hardware hash and
 * the license hashes and compares them with the stored values.
 */
using System.Security.Cryptography;
using System.Text;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;

using RestSharp;

using SystemDb;

using FmWeb.Core.Enums;
using FmWeb.Core.Enums.Legacy;

namespace FmWeb.Blazor.Tasks.License;

public class LicenseTask : BaseTaskRunner
{
    /// <summary>
    /// Replaced with a new context on every run and shared by all helper methods, so helpers only
    /// work while a run is active.
    /// </summary>
    private SystemDb.FpSystemContext systemContext;
    
    private readonly IConfiguration configuration;

    /// <summary>
    /// Read by ExecuteAsync for the delay and by GenerateHardwareHash, so ExecuteLicenseTask must
    /// run before either uses it.
    /// </summary>
    private LicenseTaskSettings taskSetting;
    
    public LicenseTask(IConfiguration configuration)
    {
        this.configuration = configuration;
    }

    /// <summary>
    /// Each pass runs the task and then waits WaitFor minutes, using the settings just reloaded by
    /// that pass. Cancelling during the wait makes Task.Delay throw, which ends the loop.
    /// </summary>
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while(!stoppingToken.IsCancellationRequested)
        {
            await ExecuteLicenseTask();
            await Task.Delay(TimeSpan.FromMinutes(this.taskSetting.WaitFor), stoppingToken);
        }
    }

    public async Task ExecuteLicenseTask()
    {
        try
        {
            DbContextOptionsBuilder<SystemDb.FpSystemContext> options = new DbContextOptionsBuilder<SystemDb.FpSystemContext>();
            options.UseSqlServer(configuration.GetConnectionString("FpSystemContext"));
            // A fresh context per run means no tracked entities carry over from the previous pass.
            this.systemContext = new FpSystemContext(options.Options);
            
            // Defaults (enabled, 20 minutes) stay in effect when no LicenseTaskSettings row
            // exists.
            this.taskSetting = new LicenseTaskSettings();
            var settingEntity = await this.systemContext.Konfigurations.FirstOrDefaultAsync(x => x.Key == "LicenseTaskSettings");
            if (settingEntity != null)
            {
                this.taskSetting = JsonConvert.DeserializeObject<LicenseTaskSettings>(settingEntity.Value);
            }

            // Select gets a method group, so rows are loaded and mapped in memory; First throws on
            // an empty table, and the outer catch logs it.
            var registerData = this.systemContext.Registrierungs.Select(this.CreateRegisterData).ToArray().First();
            if (registerData.DoRegister)
            {
                try
                {
                    var result = await this.Register(registerData);

                    var entity = this.systemContext.Registrierungs.First();
                    entity.LizenzStatus = (short)result;
                    entity.Doregistering = false;
                    await this.systemContext.SaveChangesAsync();
                }
                catch (Exception ex)
                {
                    await this.Log(this.systemContext, LogLevel.Error, ex.Message, ex.StackTrace);
                }
            }
            else
            {
                // The check passes when hardware checking is off for this row. Otherwise the
                // stored hash must equal a freshly computed one and every stored license hash must
                // verify.
                if (!registerData.CheckHardwareHash || (registerData.HardwareHash == GenerateHardwareHash(registerData) && await this.CheckLizenzHashes(registerData.Kundennummer)))
                {
                    try
                    {
                        // Any exception here is swallowed, for example Substring failing on a null
                        // or short hash, so the status below is still set to Ok.
                        this.UpdateMainHash(registerData.HardwareHash);
                    }
                    catch
                    {
                    }

                    var entity = await this.systemContext.Registrierungs.FirstAsync();
                    // UpdateMainHash already saved status 0; this explicitly sets Ok and clears
                    // the register flag.
                    entity.LizenzStatus = (short)FmWeb.Core.Enums.Legacy.LicenseStatus.Ok;
                    entity.Doregistering = false;
                    await this.systemContext.SaveChangesAsync();
                }
                else
                {
                    await this.Log(this.systemContext, LogLevel.Error, "License is invalid!", "");

                    var entity = await this.systemContext.Registrierungs.FirstAsync();
                    entity.LizenzStatus = (short)FmWeb.Core.Enums.Legacy.LicenseStatus.HardwareHashNotCreated;
                    entity.Doregistering = false;
                    // A failed check also clears the main hash, so a later successful run or
                    // registration must rebuild it.
                    entity.Mainhash = null;
                    await this.systemContext.SaveChangesAsync();
                }
            }

            await this.Log(this.systemContext, LogLevel.Debug, "LicenseTask complete", "");
            
            registerData = null;
        }
        catch (Exception ex)
        {
            await Log(this.systemContext, LogLevel.Error, ex.Message, ex.StackTrace);
    
        }
    }

    /// <summary>
    /// Returns false at the first row whose dates are DateTime.MinValue or whose stored hash
    /// differs from the recomputed one, and logs that row's Id. An empty table returns true. The
    /// customer number matches BenutzerNr used when hashing in Register, since both come from
    /// Kundennr.
    /// </summary>
    private async Task<bool> CheckLizenzHashes(string kundennummer)
    {
        LicenseEntryData licenseEntryData = new LicenseEntryData();
        var licenses = await this.systemContext.Registriertelizenzens.ToArrayAsync();
        foreach (var license in licenses)
        {
            licenseEntryData = new LicenseEntryData
            {
                BeginDate = license.Lizenzvon.Value,
                Count = license.Lizenzcount.Value,
                EndDate = license.Lizenzbis.Value,
                Hash = license.Hash,
                Name = license.Lizenzname,
                Type = license.Lizenztyp.Value
            };

            if (license.Lizenzvon != null && license.Lizenzbis != null && license.Lizenzvon.Value != DateTime.MinValue && license.Lizenzbis.Value != DateTime.MinValue && this.GenerateLicenceEntryDataHash(licenseEntryData, kundennummer) == license.Hash)
            {
                continue;
            }
            else
            {
                await Log(this.systemContext, LogLevel.Error, $"License ID {license.Id} is invalid.", "");
                return false;
            }
        }

        return true;
    }

    private async Task<FmWeb.Core.Enums.Legacy.LicenseStatus> Register(RegisterData registerData)
    {
        registerData.Datum = DateTime.Today;
        registerData.HardwareHash = this.GenerateHardwareHash(registerData);

        // A file placed here takes precedence over the portal and is deleted after reading, so it
        // is used only once.
        string licenseDataXmlPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LicenseData.json"); 

        if (string.IsNullOrWhiteSpace(registerData.HardwareHash))
        {
            return FmWeb.Core.Enums.Legacy.LicenseStatus.HardwareHashNotCreated;
        }

        LicenseData licenseData;
        
        if (File.Exists(licenseDataXmlPath))
        {
            var content = await File.ReadAllTextAsync(licenseDataXmlPath);
            licenseData = JsonConvert.DeserializeObject<LicenseData>(content);
            File.Delete(licenseDataXmlPath);
        }
        else
        {
            var client = new RestClient(configuration.GetValue("ExternalServices:LicensePortalUrl", "https://licenseportal.example/api/License/"));
            var request = new RestRequest("RegisterLicence");
            request.AddJsonBody(registerData);

            try
            {
                var result = await client.PostAsync(request);

                await this.Log(this.systemContext, LogLevel.Debug, $"Lizenzservice Antwort: {result.Content}, StatusCode: {result.StatusCode}", "");

                // RestSharp reports status code 0 when no HTTP response arrived.
                if (result.StatusCode == 0)
                {
                    var json = SerializeForLog(registerData);
                    await this.Log(this.systemContext, LogLevel.Debug, json, "");

                    return FmWeb.Core.Enums.Legacy.LicenseStatus.NotRegistered;
                }
                licenseData = JsonConvert.DeserializeObject<LicenseData>(result.Content);
            }
            catch{
                
                var json = SerializeForLog(registerData);
                await this.Log(this.systemContext, LogLevel.Error, json, "");
                
                return FmWeb.Core.Enums.Legacy.LicenseStatus.NotRegistered;
            }
        }

        var registerDataEntity = this.CreateRegisterDataFromWcfServiceData(registerData, licenseData);

        var settings = await this.systemContext.Registrierungs.FirstAsync();
        settings.Firma = registerDataEntity.Company;
        settings.Name2 = registerDataEntity.Name2;
        settings.Strasse = registerDataEntity.Street;
        settings.Plz = registerDataEntity.Zip;
        settings.Ort = registerDataEntity.City;
        settings.Telefon = registerDataEntity.Phone;
        settings.Telefax = registerDataEntity.Fax;
        settings.Ansprechpartner = registerDataEntity.Ansprechpartner;
        settings.Email = registerDataEntity.EMailAddress;
        // All existing license rows are removed and saved before the received ones are added, so
        // the table holds only the newest set.
        this.systemContext.Registriertelizenzens.RemoveRange(this.systemContext.Registriertelizenzens);
        await this.systemContext.SaveChangesAsync();

        foreach (LicenseEntryData data in licenseData.Licenses)
        {
            var license = new Registriertelizenzen
            {
                Lizenzbis = data.EndDate,
                Lizenzvon = data.BeginDate,
                Lizenztyp = (short)data.Type,
                Lizenzname = data.Name,
                Lizenzcount = System.Convert.ToInt16(data.Count),
                Hash = GenerateLicenceEntryDataHash(data, registerData.BenutzerNr)
            };

            await this.systemContext.Registriertelizenzens.AddAsync(license);
        }

        await systemContext.SaveChangesAsync();
        
        await this.Log(systemContext, LogLevel.Debug, "License Datas updated!", "");
        
        UpdateMainHash(licenseData.Hash);
        
        var registrierung = await this.systemContext.Registrierungs.FirstAsync();
        // registerDataEntity has CheckHardwareHash false, so GenerateHardwareHash returns the hash
        // computed at the start of Register, not a new reading.
        registrierung.Hardwarehash = GenerateHardwareHash(registerDataEntity);
        await this.systemContext.SaveChangesAsync();
        
        return FmWeb.Core.Enums.Legacy.LicenseStatus.Ok;
    }

    /// <summary>
    /// Makes a deep copy through a JSON round trip, then clears the activation key and main hash so
    /// the log never holds them and the caller's object stays unchanged.
    /// </summary>
    private static string SerializeForLog(RegisterData registerData)
    {
        var copy = JsonConvert.DeserializeObject<RegisterData>(JsonConvert.SerializeObject(registerData));
        copy.AktivierungsKey = null;
        copy.MainHash = null;
        return JsonConvert.SerializeObject(copy);
    }

    private string GenerateLicenceEntryDataHash(LicenseEntryData data, string benutzerNr)
    {
        // Count, type, customer number, end and begin date, plus a fixed suffix, are hashed.
        // ToShortDateString follows the current culture, so the hash only verifies under the same
        // culture it was created with.
        return GetMd5Hash(data.Count.ToString() + data.Type + benutzerNr + data.EndDate.ToShortDateString() + data.BeginDate.ToShortDateString() + "LICENSE_HASH_SALT_PLACEHOLDER");
    }
    
    private void UpdateMainHash(string strHardwareHash)
    {
        // Builds a 40-character string: hash[0..6), day (2), hash[6..16), year (4), hash[16..21),
        // month (2), hash[21..31), and a random digit from 0 to 8. The input must have at least 31
        // characters. Appending the 32-character MD5 of this string gives 72 characters.
        var strMainHash = strHardwareHash.Substring(0, 6) + string.Format("{0,2:00}", DateTime.Now.Day) + strHardwareHash.Substring(6, 10) + string.Format("{0,4:0000}", DateTime.Now.Year) + strHardwareHash.Substring(16, 5) + string.Format("{0,2:00}", DateTime.Now.Month) + strHardwareHash.Substring(21, 10) + RandomNumberGenerator.GetInt32(0, 9).ToString();
        var registerData = new RegisterData
        {
            MainHash = strMainHash + GetMd5Hash(strMainHash)
        };
        // Blocks on the async query and saves synchronously, since this method is not async.
        var registrierung = this.systemContext.Registrierungs.FirstAsync().Result;
        registrierung.Mainhash = string.IsNullOrWhiteSpace(registerData.MainHash) ? null : registerData.MainHash;
        var service = this.systemContext.Services.FirstOrDefaultAsync(service => service.Skey == "LizenzService").Result;
        if (service != null)
        {
            service.LastOk = new DateTime?(DateTime.Now);
            service.LastError = string.Empty;
        }
        // Status 0 is saved here; callers then set the status they want.
        registrierung.LizenzStatus = 0;
        this.systemContext.SaveChanges();
    }

    private RegisterData CreateRegisterDataFromWcfServiceData(RegisterData registerData, LicenseData licenseData)
    {
        return new RegisterData()
        {
            HardwareHash = registerData.HardwareHash,
            DoRegister = false,
            Company = licenseData.Firma,
            Name2 = licenseData.Name2,
            Street = licenseData.Strasse,
            Zip = licenseData.Plz,
            City = licenseData.Ort,
            Phone = licenseData.Telefon,
            Fax = licenseData.Telefax,
            Ansprechpartner = licenseData.Ansprechpartner,
            EMailAddress = licenseData.EMail
        };
    }

    private string GenerateHardwareHash(RegisterData registerData)
    {
        // When hardware checking is off, the stored hash is returned unchanged, so a comparison
        // against it always matches.
        if (registerData != null && !registerData.CheckHardwareHash)
        {
            return registerData.HardwareHash;
        }
        // The disk signature comes first, and the processor id is appended unless NoCpu is set. No
        // data gives null, which Register reports as HardwareHashNotCreated.
        string strSerial = this.GetHardwareInfo("Win32_DiskDrive where InterfaceType != 'USB'", "Signature");
        if (!taskSetting.NoCpu)
        {
            strSerial += this.GetHardwareInfo("Win32_Processor", "ProcessorId");
        }
        return strSerial.Length == 0 ? (string)null : GetMd5Hash(strSerial);
    }

    /// <summary>
    /// Walks the WMI results and returns the first non-null value of the named property. A null
    /// value skips to the next object, and no match gives an empty string.
    /// </summary>
    private string GetHardwareInfo(string key, string name)
    {
        foreach (System.Management.ManagementBaseObject managementBaseObject in new System.Management.ManagementObjectSearcher("select * from " + key).Get())
        {
            foreach (System.Management.PropertyData propertyData in managementBaseObject.Properties)
            {
                if (!(propertyData.Name != name))
                {
                    if (propertyData.Value == null)
                    {
                        break;
                    }
                    return propertyData.Value.ToString();
                }
            }
        }
        return string.Empty;
    }
    
    private RegisterData CreateRegisterData(SystemDb.Registrierung arg)
    {
        return new RegisterData()
        {
            Kundennummer = arg.Kundennr,
            AktivierungsKey = arg.Aktivierungskey,
            DoRegister = arg.Doregistering.GetValueOrDefault(),
            HardwareHash = arg.Hardwarehash,
            IsActive = arg.Aktiv.GetValueOrDefault(),
            LizenzStatus = arg.LizenzStatus.GetValueOrDefault(),
            MainHash = arg.Mainhash,
            CheckHardwareHash = !arg.Hwh.HasValue || !arg.Hwh.Value,
            BenutzerNr = arg.Kundennr
        };
    }

    private static string GetMd5Hash(string input)
    {
        // Encoding.Default is UTF-8 on .NET Core; the result is 32 lowercase hex characters.
        byte[] hash = MD5.Create().ComputeHash(Encoding.Default.GetBytes(input));
        StringBuilder stringBuilder = new StringBuilder();
        foreach (var num in hash)
        {
            stringBuilder.Append(num.ToString("x2"));
        }
        return stringBuilder.ToString();
    }
}
