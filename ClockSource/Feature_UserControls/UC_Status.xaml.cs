/*
 * Status panel that shows the VCO lock state as the fill of e_VCOLock, the VCO voltage as text and
 * two temperatures as labels. Callers push values in through the Update methods, and ClearStatus
 * resets the lock and voltage display. UpdateTemp remembers what it last showed and rewrites a
 * label only when its reading changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ClockSource.Feature_UserControls
{
    public partial class UC_Status : UserControl
    {
        // Shared Variables
        private SharedVariables sharedVariables = new SharedVariables();

        // Local Variables
        private bool VCOLock = false;
        private double VCOVoltage = 0.00;
        
        /// <summary>
        /// Built once and reused: a lime center for locked, red for unlocked and white for the
        /// cleared state.
        /// </summary>
        RadialGradientBrush statusTrue = new RadialGradientBrush(Colors.Lime, Colors.LightGray);
        RadialGradientBrush statusFalse = new RadialGradientBrush(Colors.Red, Colors.LightGray);
        RadialGradientBrush statusNeutral = new RadialGradientBrush(Colors.White, Colors.WhiteSmoke);
        
        bool updateFlag = false;
        /// <summary>
        /// Last shown temperatures. They start at 0 and 0, so a first reading of exactly 0 leaves
        /// that label untouched.
        /// </summary>
        double[] updateTemp = new double[2];

        public UC_Status()
        {
            this.InitializeComponent();
            this.VCOVoltage = 00.00;
            this.VCOLock = false;
        }

        public void SetSharedVariables(ref SharedVariables sharedVariables)
        {
            this.sharedVariables = sharedVariables;
        }

        public void UpdateVCOLock(bool VCOStatus)
        {
            updateFlag = false;
            VCOLock = VCOStatus;
            updateFlag = true;
            if (!updateFlag) return;

            e_VCOLock.Fill = VCOLock ? statusTrue : statusFalse;
        }

        public void UpdateVCOVoltage(double VCOvoltage)
        {
            updateFlag = false;
            VCOVoltage = VCOvoltage;
            updateFlag = true;
            if (!updateFlag) return;
            
            // Two integer digits and two decimals, so 3.456 shows as 03.46.
            tb_VCOVoltage.Text = VCOVoltage.ToString("00.00");
        }

        public void ClearStatus()
        {
            e_VCOLock.Fill = statusNeutral;
            tb_VCOVoltage.Text = "";
        }

        /// <summary>
        /// Reads value[0] and value[1], so the array needs at least two elements.
        /// </summary>
        public void UpdateTemp(double[] value)
        {
            if (updateTemp[0] != value[0])
            {
                updateTemp[0] = value[0];
                l_Temp0.Content = value[0] + "°C";
            }
            if (updateTemp[1] != value[1])
            {
                updateTemp[1] = value[1];
                l_Temp1.Content = value[1] + "°C";
            }
        }
    }
}
