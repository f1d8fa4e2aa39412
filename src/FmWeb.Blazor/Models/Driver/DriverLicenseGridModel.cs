using System;

namespace FmWeb.Blazor.Models.Driver
{
    /// <summary>
    /// One licence class in the driver's licence grid: Exist tells whether the driver holds it,
    /// FahrerRefId is the stored FahrerRef row (null until it is saved).
    /// </summary>
    public class DriverLicenseGridModel
    {
        public int TmpId { get; set; }

        public int IdFahrerlaubnis { get; set; }

        public string Class { get; set; }

        public bool Exist { get; set; }

        public DateTime? From { get; set; }

        public DateTime? To { get; set; }

        public int? FahrerRefId { get; set; }
    }
}
