using System.Runtime.CompilerServices;
using LicenseModule.View;

namespace LicenseModule
{
    public class MainClass
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainClass()
        {
            ProtectionRuntime.Bootstrap.Initialize();
            var ins = new ActivationWindow();
            ins.ShowDialog();
        }
    }
}
