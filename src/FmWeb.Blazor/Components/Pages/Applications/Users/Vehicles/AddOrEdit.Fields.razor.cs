using ClientDb;

using FmWeb.Blazor.Models;
using FmWeb.Blazor.Shared;
using FmWeb.Blazor.Shared.Users;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using MudBlazor;

using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Schedule;

namespace FmWeb.Blazor.Components.Pages.Applications.Users.Vehicles
{

    /// <summary>
    ///     User flexible Vehicle Maintance.
    /// </summary>
    public partial class AddOrEdit : UserIdentityComponentBase
    {
        /// <summary>
        ///     Fuel Type for reuse.
        /// </summary>
        public DropdownSelectItem[] FuelTypes = default!;
        
        /// <summary>
        ///     Brand dropdown value.
        /// </summary>
        public DropdownSelectItem[] Brands = default!;
        
        /// <summary>
        ///     Models dropdown value.
        /// </summary>
        public DropdownSelectItem[] Models = default!;

        /// <summary>
        ///     Used Driver Dropdown Input.
        /// </summary>
        public DropdownSelectItem[] Drivers = default!;
        
        /// <summary>
        ///     Vehicle Types.
        /// </summary>
        public DropdownSelectItem[] VehicleTypes = default!;

        /// <summary>
        ///     Addresses Leasing Contract.
        /// </summary>
        public DropdownSelectItem[] AdderssesLeasingContracts = default!;

        /// <summary>
        ///     Selected Base Tab.
        /// </summary>
        public int SelectedTab = default!;

        /// <summary>
        ///     Base Tabs.
        /// </summary>
        public MudTabs BaseTabs = default!;
        
        /// <summary>
        ///     Maintenance Tabs.
        /// </summary>
        public MudTabs MaintenanceTabs = default!;

        /// <summary>
        ///     Maintance Cost Type.
        /// </summary>
        public DropdownSelectItem[] CostTypes = default!;

        /// <summary>
        ///     Maintance Warenart.
        /// </summary>
        public DropdownSelectItem[] Warensortens = default!;

        /// <summary>
        ///     Vehicle Maintance Addresses.
        /// </summary>
        public DropdownSelectItem[] Addresses = default!;

        /// <summary>
        ///     Flexible vehicle electro mix info.
        /// </summary>
        public DropdownSelectItem[] ElectroMix = default!;

        /// <summary>
        ///     Flexible Vehicle Insurer.
        /// </summary>
        public DropdownSelectItem[] Insurer = default!;

        /// <summary>
        ///     Flexible Vehicle Billing methode.
        /// </summary>
        public DropdownSelectItem[] BillingMethode = default!;
        
        /// <summary>
        ///     Flexible Vehicle Bank accounts.
        /// </summary>
        public DropdownSelectItem[] BankAccounts = default!;

        /// <summary>
        /// Flexible Vehicle Insurance Types.
        /// </summary>
        public DropdownSelectItem[] InsuranceTypes = default!;

        /// <summary>
        /// Edit Maintance Classes.
        /// </summary>
        public Sf[] SfClasses = default!;

        /// <summary>
        /// Syncfusion Calendar Object.
        /// </summary>
        private SfSchedule<Kalender> SfSchedule = default!;

        /// <summary>
        /// Holiday List for schedule.
        /// </summary>
        private DateTime[] holidays = [];

        /// <summary>
        /// Group Day List.
        /// </summary>
        private string[] SelectedGroupData = [];

        /// <summary>
        /// Cost Centre Dropdown Items.
        /// </summary>
        public DropdownSelectItem[]? CostCentresDropdownValues = default!;
        
        /// <summary>
        ///  Driver Dropdown Items.
        /// </summary>
        public DropdownSelectItem[]? DriverDropdownValues = default!;

        /// <summary>
        /// Tacho Change History.
        /// </summary>
        public SfTextBox TachoChangeTextBox = default!;
        
        /// <summary>
        /// Used Car Dealers.
        /// </summary>
        public DropdownSelectItem[] CarDealers = default!;
    }
}
