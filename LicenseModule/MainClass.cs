/*
 * Constructing MainClass first initializes the protection runtime, then shows the activation
 * window modally, so construction returns only once that window closes.
 */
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
            var activationWindow = new ActivationWindow();
            activationWindow.ShowDialog();
        }
    }
}
