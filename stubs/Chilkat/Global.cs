// Stands in for Chilkat.Global (Chilkat, commercial, not served): the library-wide unlock call.
namespace Chilkat
{
    public class Global
    {
        // Unlocks the Chilkat library itself (not the product's licence): this stand-in has nothing to unlock.
        public bool UnlockBundle(string p_strUnlockCode)
        {
            return true;
        }
    }
}
