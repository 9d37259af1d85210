namespace LicenseModule.Classes
{
    /// <summary>
    /// Customer information kept (encrypted) in Customer.Json beside the assembly
    /// </summary>
    public class CustomerDetails
    {
        public string UserActivationCode { get; set; }
        public string UserCertserialnumber { get; set; }
        public string UserOrderId { get; set; }
        public string UserOrderNumber { get; set; }
        public string ProductID { get; set; }
        public string Token { get; set; }
        public string OrderDetailId { get; set; }
        public string Status { get; set; }
    }
}
