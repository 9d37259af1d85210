// Stands in for ProtectionRuntime.Bootstrap (start-up hook of the commercial code protector, not served): nothing to start.
namespace ProtectionRuntime
{
    public static class Bootstrap
    {
        public static void Initialize()
        {
        }
    }
}
