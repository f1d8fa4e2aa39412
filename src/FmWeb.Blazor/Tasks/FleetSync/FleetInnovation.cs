/*
 * Turns the fleet API's JSON answer into FleetSyncFahrer records. It walks each child under
 * fleetinnovation.getdrivers and reads that driver's values by position, not by name. Three date
 * strings are split on '-' into DateTime values, and a year of "0000" becomes DateTime.MinValue as
 * a no-date marker. GENDER is never filled.
 */
using Newtonsoft.Json.Linq;

namespace FmWeb.Blazor.Tasks.FleetSync
{
    public static class FleetInnovation
    {
        public static FleetSyncFahrer[] ParseDriverFromJsonAnswer(string json)
        {
            var drivers = new List<FleetSyncFahrer>();
            JObject jsonObj = JObject.Parse(json);
            // SelectToken returns null for a missing path, so an answer without either node makes
            // the loop throw.
            var driverNodes = jsonObj.SelectToken(".fleetinnovation").SelectToken(".getdrivers");
            foreach (var driverChildNode in driverNodes.Children())
            {
                // Values are used by index: 0 DID, 1 FID, 2 NAME, 3 FIRSTNAME, 4 PNUMBER, 5
                // LICENCEPLATE, 6 USEREMAIL, 7–9 the three check dates, 10 CHECK_INTERVAL, 11 KID,
                // 12 COST_UNIT, 13 STATUS. A driver with fewer than 14 values throws
                // IndexOutOfRangeException.
                var driverValues = driverChildNode.First.Children().ToArray();
                //2025-07-05
                //9999-07-15
                var checkFirstParts = driverValues[7].First.Value<string>().Split('-');
                // "2025-07-05" gives year 2025, month 7, day 5. Only the year is tested for zeros,
                // so "2025-00-00" throws ArgumentOutOfRangeException.
                var checkFirst = checkFirstParts[0] == "0000" ? DateTime.MinValue : new DateTime(Convert.ToInt32(checkFirstParts[0]), Convert.ToInt32(checkFirstParts[1]), Convert.ToInt32(checkFirstParts[2]));
                var checkNextParts = driverValues[8].First.Value<string>().Split('-');
                var checkNext = checkNextParts[0] == "0000" ? DateTime.MinValue : new DateTime(Convert.ToInt32(checkNextParts[0]), Convert.ToInt32(checkNextParts[1]), Convert.ToInt32(checkNextParts[2]));
                var checkLastParts = driverValues[9].First.Value<string>().Split('-');
                var checkLast = checkLastParts[0] == "0000" ? DateTime.MinValue : new DateTime(Convert.ToInt32(checkLastParts[0]), Convert.ToInt32(checkLastParts[1]), Convert.ToInt32(checkLastParts[2]));
                drivers.Add(new FleetSyncFahrer
                {
                    DID = driverValues[0].First.Value<string>(),
                    CHECK_FIRST = checkFirst,
                    CHECK_INTERVAL = driverValues[10].First.Value<string>(),
                    CHECK_LAST = checkLast,
                    CHECK_NEXT = checkNext,
                    COST_UNIT = driverValues[12].First.Value<string>(),
                    FID = driverValues[1].First.Value<string>(),
                    FIRSTNAME = driverValues[3].First.Value<string>(),
                    KID = driverValues[11].First.Value<string>(),
                    LICENCEPLATE = driverValues[5].First.Value<string>(),
                    NAME = driverValues[2].First.Value<string>(),
                    PNUMBER = driverValues[4].First.Value<string>(),
                    STATUS = driverValues[13].First.Value<string>(),
                    USEREMAIL = driverValues[6].First.Value<string>()
                });
            }
            return drivers.ToArray();
        }
    }

    /// <summary>
    /// Holds one parsed driver. The date fields use DateTime.MinValue for "no date".
    /// </summary>
    public class FleetSyncFahrer
    {
        public string DID { get; set; }
        public string FID { get; set; }
        public string KID { get; set; }
        public string NAME { get; set; }
        public string FIRSTNAME { get; set; }
        public string GENDER { get; set; }
        public string PNUMBER { get; set; }
        public string LICENCEPLATE { get; set; }
        public string USEREMAIL { get; set; }
        public DateTime CHECK_FIRST { get; set; }
        public DateTime CHECK_NEXT { get; set; }
        public DateTime CHECK_LAST { get; set; }
        public string CHECK_INTERVAL { get; set; }
        public string COST_UNIT { get; set; }
        public string STATUS { get; set; }
    }
}
