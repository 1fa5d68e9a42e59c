// Stand-in for the part of Windows' ActiveX hosting that Mono's AxHost lacks: it hands an
// AxHost its control (AxHost's private field instance, which GetOcx returns) and runs the
// protected steps that hosting runs once the control exists, and DetachSink at teardown.
using System.Reflection;
using System.Windows.Forms;

namespace Stubs
{
    public static class ActiveXHosting
    {
        public static void Attach(AxHost host, object control)
        {
            typeof(AxHost).GetField("instance", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(host, control);
            Run(host, "AttachInterfaces");
            Run(host, "CreateSink");
        }

        public static void Detach(AxHost host)
        {
            Run(host, "DetachSink");
        }

        private static void Run(AxHost host, string step)
        {
            typeof(AxHost).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host, null);
        }
    }
}
