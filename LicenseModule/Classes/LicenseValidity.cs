namespace LicenseModule.Classes
{
    /// <summary>
    /// Licence quota as the licence server returns it
    /// </summary>
    public class LicenseValidity
    {
        /// <summary>
        /// Count of license
        /// </summary>
        public int Quota { get; set; }

        /// <summary>
        /// Count of license not consumed yet
        /// </summary>
        public int Remaining { get; set; }

        /// <summary>
        /// Count of consumed license
        /// </summary>
        public int Consumed { get; set; }
    }
}
