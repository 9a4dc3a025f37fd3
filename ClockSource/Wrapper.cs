/*
 * Managed front end for the native ClockSource_API library. Each public method forwards to the
 * export of the same purpose and passes the instance byte fixed at construction. Most methods turn
 * the native int status into a bool that is true only when it equals 1. TempRead, Monitor and the
 * calibration methods return the native value unchanged, and GetAPIRev takes no instance. Readings
 * come back through ref parameters, so a true result means the call succeeded, not that the
 * reading has any particular value.
 */
using System;
using System.Runtime.InteropServices;

namespace ClockSource
{
    public class Wrapper
    {
        /// <summary>
        /// Identifies the board to the native library. It is set once in the constructor and passed
        /// first to every board call.
        /// </summary>
        byte classInstance = 0;
        string IP = "";

        /// <summary>
        /// Each import binds an export from lib\ClockSource_API.dll. The library loads on the first
        /// call to any of them, so a missing DLL shows up as DllNotFoundException at that call, not
        /// when a Wrapper is constructed.
        /// </summary>
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APIGetAPIRev")]
        private static extern double apiGetAPIRev();

        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APIConnect")]
        private static extern int apiConnect(byte instance, String IP);
        
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APIDisconnect")]
        private static extern int apiDisconnect(byte instance);
        
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APIReadBoardID")]
        private static extern int apiReadBoardID(byte instance);

        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APIReadBoardSN")]
        private static extern int apiReadBoardSN(byte instance);
        
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APIReadFirmwareRevision")]
        private static extern int apiReadFirmwareRevision(byte instance);
        
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APIAccessBoardRegister")]
        private static extern int apiAccessBoardRegister(byte instance, byte Read_Write, ushort Index, ushort Reg, ref ushort Data);
        
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APIWriteBoardSN")]
        private static extern int apiWriteBoardSN(byte instance, int boardSN);
        
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APIWriteEEPROMAddress")]
        private static extern int apiWriteEEPROMAddress(byte instance, UInt32  Address, UInt16 Data);
      
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APIReadEEPROMAddress")]
        private static extern int apiReadEEPROMAddress(byte instance, UInt32 Address, ref double Data);

        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APISetVCOFrequency")]
        private static extern int apiSetVCOFrequency(byte instance, double VCOFrequency, int ReferenceClock, double External_RefClock_Value, int OutputDivider);
        
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APICheckVCOLock")]
        private static extern int apiCheckVCOLock(byte instance, ref int VCOLockStatus);
        
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APICheckVCOVoltage")]
        private static extern int apiCheckVCOVoltage(byte instance, ref double VCOVoltage);
        
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APIEnable_DisableFM")]
        private static extern int apiEnable_DisableFM(byte instance, int FM_Status);
        
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APISetFMFrequency")]
        private static extern int apiSetFMFrequency(byte instance, double FM_Frequency);
        
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APISetFMAmplitdue")]
        private static extern int apiSetFMAmplitdue(byte instance, int FM_Amplitdue);
        
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APIEnableDisable_Spread_Spectrum")]
        private static extern int apiEnableDisable_Spread_Spectrum(byte instance, int SP_Status);
        
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APISelect_Spread_Spectrum_Frequency")]
        private static extern int apiSelect_Spread_Spectrum_Frequency(byte instance, int Frequency_Selection);
 
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APITempRead")]
        private static extern double apiTempRead(byte instance, int index);

        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APIMonitor")]
        private static extern double apiMonitor(byte instance, byte StatusID, ref double Data);
                
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APILoadDefaultCalibration")]
        private static extern int APILoadDefaultCalibration(byte instance);

        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APISaveFMCalibrationValues")]
        private static extern int APISaveFMCalibrationValues(byte instance, double Version, double[] Data);

        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APIEnableFMFrequencyCalibration")]
        private static extern int APIEnableFMFrequencyCalibration(byte instance, double[] MinMax);
        
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APIDisableFMFrequencyCalibration")]
        private static extern int APIDisableFMFrequencyCalibration(byte instance);
        
        [DllImport(@"lib\ClockSource_API.dll", EntryPoint = "APIReadSerialNumber")]
        private static extern int apiReadSerialNumber(byte instance, ref UInt64 SN, ref int SNVersion);

        //************************************************************************************************************************
        public Wrapper(UInt16 instance)
        {
            // The cast keeps only the low 8 bits in the default unchecked context, so instance 256
            // becomes 0.
            this.classInstance = (byte)instance;
        }
        
        public double GetAPIRev()
        {
            return apiGetAPIRev();
        }

        public bool Connect(string IP)
        {
            // Any native result other than exactly 1, including 0 or a negative code, yields
            // false.
            return (1 == apiConnect(classInstance, IP));
        }
        
        public bool Disconnect()
        {
            return (1 == apiDisconnect(classInstance));
        }
        
        public int ReadBoardID()
        {
            return apiReadBoardID(classInstance);
        }
        
        public UInt64 ReadSerialNumber(ref SerialNumberVersion Serial_NumberVersion)
        {
            // Starting at 0 means the method returns 0 if the native call leaves SN unchanged.
            UInt64 SN = 0;
            int SNVersion = 0;

            int returnValue = apiReadSerialNumber(classInstance, ref SN, ref SNVersion);
            // Collapses the native version to 0 or 1, so a reported version of 2 becomes 1. The
            // version reaches the caller through the ref parameter, and the serial number is the
            // return value.
            Serial_NumberVersion = (SerialNumberVersion)(SNVersion == 0 ? 0 : 1);
            return SN;
        }
        
        public int ReadBoardSN()
        {
            return apiReadBoardSN(classInstance);
        }
        
        public int ReadFirmwareRevision()
        {
            return apiReadFirmwareRevision(classInstance);
        }
        
        public bool AccessBoardRegister(byte Read_Write, UInt16 Index, UInt16 Reg, ref UInt16 Data)
        {
            // Data passes through to the native call unchanged, so on a read the caller's variable
            // receives the register contents.
            return (1 == apiAccessBoardRegister(classInstance, Read_Write, Index, Reg, ref Data));
        }
        
        public bool WriteBoardSN(byte instance, int boardSN)
        {
            return (1 == apiWriteBoardSN(classInstance, boardSN));
        }
       
        public bool WriteEEPROMAddress(UInt32 Address, UInt16 Data)
        {
            return (1 == apiWriteEEPROMAddress(classInstance, Address, Data));
        }
        
        public bool ReadEEPROMAddress(UInt32 Address, ref double Data)
        {
            // The value read from the EEPROM lands in Data, and the bool only reports whether the
            // call succeeded.
            return (1 == (apiReadEEPROMAddress(classInstance, Address, ref Data)));
        }
        
        public bool SetVCOFrequency(double VCOFrequency, int ReferenceClock, double External_RefClock_Value, int OutputDivider)
        {
            return (1 == apiSetVCOFrequency(classInstance, VCOFrequency, ReferenceClock, External_RefClock_Value, OutputDivider));
        }
       
        public bool CheckVCOLock(ref int VCOLockStatus)
        {
            // The lock state is written into VCOLockStatus. The return value is the call status,
            // not the lock state.
            return (1 == apiCheckVCOLock(classInstance, ref VCOLockStatus));
        }
       
        public bool CheckVCOVoltage(ref double VCOVoltage)
        {
            // Same pattern as CheckVCOLock: the voltage goes into the ref argument and the bool
            // reports the call result.
            return (1 == apiCheckVCOVoltage(classInstance, ref VCOVoltage));
        }
        
        public bool Enable_DisableFM(int FM_Status)
        {
            return (1 == apiEnable_DisableFM(classInstance, FM_Status));
        }
       
        public bool SetFMFrequency(double FM_Frequency)
        {
            return (1 == apiSetFMFrequency(classInstance, FM_Frequency));
        }
        
        public bool SetFMAmplitdue(int FM_Amplitdue)
        {
            return (1 == apiSetFMAmplitdue(classInstance, FM_Amplitdue));
        }
        
        public bool EnableDisable_Spread_Spectrum(int SP_Status)
        {
            return (1 == apiEnableDisable_Spread_Spectrum(classInstance, SP_Status));
        }
       
        public bool Select_Spread_Spectrum_Frequency(int Frequency_Selection)
        {
            return (1 == apiSelect_Spread_Spectrum_Frequency(classInstance, Frequency_Selection));
        }
        
        public double TempRead(int index)
        {
            // Returns the native reading directly, so the caller cannot tell a failed read from a
            // real value.
            return apiTempRead(classInstance, index);
        }
        
        public double Monitor(byte StatusID, ref double Data)
        {
            // Returns the native function's double result as is, while the native side writes the
            // monitored value into Data.
            return apiMonitor(classInstance, StatusID, ref Data);
        }
        
        public int LoadDefaultCalibration()
        {
            // Returns the raw native status, so callers compare it themselves instead of getting a
            // bool.
            return (APILoadDefaultCalibration(classInstance));
        }

        public int SaveFMCalibrationValues(byte instance, double Version, double[] Data)
        {
            return (APISaveFMCalibrationValues(classInstance, Version, Data));
        }

        public int EnableFMFrequencyCalibration(ref double[] MinMax)
        {
            // The array is already a reference, so the native side reads the caller's elements
            // directly. The ref keyword lets the method replace the caller's array reference,
            // though it does not do so here.
            return (APIEnableFMFrequencyCalibration(classInstance, MinMax));
        }

        public int DisableFMFrequencyCalibration()
        {
            // Raw native status, as with LoadDefaultCalibration.
            return (APIDisableFMFrequencyCalibration(classInstance));
        }
    }
}
