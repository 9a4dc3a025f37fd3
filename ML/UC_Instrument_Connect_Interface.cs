/*
 * Declares an instrument-connection control's enable flags, Si5436Mode, DSO channel counts and WPF
 * Dispatcher.
 */
using System.Windows.Forms;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Automation.Peers;
using System.Windows.Threading;
using System.Windows.Forms.Integration;

namespace ML
{
    public interface UC_Instrument_Connect_Interface
    {
        bool IsBertEnabled { get; set; }
        bool IsDsoEnabled { get; set; }
        bool IsTdrEnabled { get; set; }

        Si5436Mode Si5436Mode { get; set; }
        int NumDsoChannelsEnabled { get; set; }
        /// <summary>
        /// Read-only, so only the implementer supplies the supported maximum.
        /// </summary>
        int MaxNumDsoChannelsSupported { get; }

        /// <summary>
        /// The WPF Dispatcher lets callers marshal work onto the implementer's owning thread.
        /// </summary>
        Dispatcher Dispatcher { get; }
    }
}
