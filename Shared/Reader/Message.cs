/*
 * Holds one fixed GUID-format string constant in a sealed class.
 */
namespace TORTEZA.Reader
{
    public sealed class Message
    {
        public const string CHECK = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";
    }
}
