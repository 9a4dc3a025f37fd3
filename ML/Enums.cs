/*
 * Declares shared enumerations for access direction, Si5436Mode and Si5347Mode selections, PLLs to
 * reset, and signal coding.
 */
using System;

namespace ML
{
    public enum ReadWrite
    {
        Read,
        Write
    }

    public enum Si5436Mode
    {
        BertOnlyOrLoopback,
        BertDsoExternalClk,
        BertDsoCdr,
        BertDsoCdr_From_RX,
        BertDsoTCXO,
        ML4039_PAM_ATE,
        ML4003BX_CDR,
        ML4025_revE_EXT,
        ML4025_revE_CDR,
        ML4039E,
        ML1015D_HT,
        ML_4035_HT,
        ML4039Enew
    }

    public enum Si5347Mode
    {
        CLK_IN_0,
        CLK_IN_1,
        CLK_IN_2
       
    }
    public enum SiPLLsToReset
    {
        /// <summary>
        /// Each value is a distinct single bit, so both members can be ORed into one mask.
        /// </summary>
        PLL_A_BERT = 0x01,
        PLL_B_DSO = 0x02,
    }

    /// <summary>
    /// Marked serializable; members take implicit values from zero, so Auto_Detect is 0 and QAM16
    /// is 4.
    /// </summary>
    [Serializable()]
    public enum SignalCoding
    {
        Auto_Detect,
        NRZ,
        PAM4,
        QAM4,
        QAM16
    }
}
