/*
 * Relays Windows power-mode changes (suspend, resume, status change) from the static
 * SystemEvents.PowerModeChanged to subscribers of ePowerModeChanged_Event, passing on only the
 * event arguments.
 */
using Microsoft.Win32;

namespace ScanEngine.Core
{
    public class cSystemEvents
    {
        public delegate void delPowerModeChangeEvent(PowerModeChangedEventArgs e);
        public event delPowerModeChangeEvent ePowerModeChanged_Event;
        public cSystemEvents() {
            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            ePowerModeChanged_Event?.Invoke(e);
        }
    }
}
