/*
 * Declares a contract for setting a parent window's properties and events, with overloads for a
 * WinForms Form or a WPF Window plus its WindowsFormsHost.
 */
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Forms;

namespace ML
{
    public interface IFenlaToFrameWinForm
    {
        void SetParentFormPropertiesAndEvents(Form WinForm);
        void SetParentFormPropertiesAndEvents(Window wpfWindow, WindowsFormsHost host);
    }
}
