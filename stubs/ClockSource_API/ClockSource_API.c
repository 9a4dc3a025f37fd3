/*
 * Stand-in for lib\ClockSource_API.dll, the native API of the ML407 clock-source board.
 * The board is a device and is not rebuilt here: this plain stand-in exports every entry point
 * that Wrapper.cs declares, keeps one board's state per instance byte in memory, touches no
 * network, and answers as Wrapper's callers expect, so the project's own code runs without a
 * board. Every call returns 1 on success; while not connected every call but APIConnect fails.
 */
#include <arpa/inet.h>
#include <math.h>
#include <stdint.h>
#include <string.h>

#define CALIBRATION_VALUES 14
#define REGISTER_PAGES 4
#define REGISTERS_PER_PAGE 64
#define EEPROM_WORDS 256

typedef struct
{
    int initialised;
    int connected;
    int boardSN;
    int clockSet;
    double referenceSource;
    double outputDivider;
    double externalReference;
    double clockOutGHz;
    double fmEnable;
    double fmFrequencyHz;
    double spreadSpectrumEnable;
    double spreadSpectrumSelection;
    double fmAmplitude;
    double calibration[CALIBRATION_VALUES];
    uint16_t registers[REGISTER_PAGES][REGISTERS_PER_PAGE];
    uint16_t eeprom[EEPROM_WORDS];
} Board;

static Board boards[256];

static Board *connected(unsigned char instance)
{
    return boards[instance].connected ? &boards[instance] : NULL;
}

static void loadDefaultCalibration(Board *board)
{
    for (int i = 0; i < CALIBRATION_VALUES; i++)
        board->calibration[i] = (i % 2 == 0) ? 0 : 4095;
}

double APIGetAPIRev(void)
{
    return 1.0;
}

int APIConnect(unsigned char instance, const char *ip)
{
    struct in_addr address;
    Board *board = &boards[instance];
    if (ip == NULL || inet_pton(AF_INET, ip, &address) != 1)
        return 0;
    /* The board keeps its settings from one session to the next. */
    if (!board->initialised)
    {
        board->boardSN = 1;
        board->outputDivider = 1;
        loadDefaultCalibration(board);
        board->initialised = 1;
    }
    board->connected = 1;
    return 1;
}

int APIDisconnect(unsigned char instance)
{
    Board *board = connected(instance);
    if (!board)
        return 0;
    board->connected = 0;
    return 1;
}

int APIReadBoardID(unsigned char instance)
{
    return connected(instance) ? 1 : 0;
}

int APIReadBoardSN(unsigned char instance)
{
    Board *board = connected(instance);
    return board ? board->boardSN : 0;
}

int APIWriteBoardSN(unsigned char instance, int boardSN)
{
    Board *board = connected(instance);
    if (!board)
        return 0;
    board->boardSN = boardSN;
    return 1;
}

int APIReadFirmwareRevision(unsigned char instance)
{
    return connected(instance) ? 1 : 0;
}

int APIReadSerialNumber(unsigned char instance, uint64_t *serialNumber, int *version)
{
    if (!connected(instance))
        return 0;
    *serialNumber = 0x0000000100000001ULL;
    *version = 1;
    return 1;
}

int APIAccessBoardRegister(unsigned char instance, unsigned char readWrite, uint16_t index, uint16_t reg, uint16_t *data)
{
    Board *board = connected(instance);
    if (!board || index >= REGISTER_PAGES || reg >= REGISTERS_PER_PAGE || readWrite > 1)
        return 0;
    if (readWrite == 1)
        board->registers[index][reg] = *data;
    else
        *data = board->registers[index][reg];
    return 1;
}

int APIWriteEEPROMAddress(unsigned char instance, uint32_t address, uint16_t data)
{
    Board *board = connected(instance);
    if (!board || address >= EEPROM_WORDS)
        return 0;
    board->eeprom[address] = data;
    return 1;
}

int APIReadEEPROMAddress(unsigned char instance, uint32_t address, double *data)
{
    Board *board = connected(instance);
    if (!board || address >= EEPROM_WORDS)
        return 0;
    *data = board->eeprom[address];
    return 1;
}

int APISetVCOFrequency(unsigned char instance, double vcoFrequency, int referenceClock, double externalReference, int outputDivider)
{
    Board *board = connected(instance);
    if (!board)
        return 0;
    board->clockOutGHz = vcoFrequency;
    board->referenceSource = referenceClock;
    board->externalReference = externalReference;
    board->outputDivider = outputDivider;
    board->clockSet = 1;
    return 1;
}

int APICheckVCOLock(unsigned char instance, int *lockStatus)
{
    Board *board = connected(instance);
    if (!board)
        return 0;
    *lockStatus = board->clockSet && (board->referenceSource == 0 || board->externalReference > 0);
    return 1;
}

int APICheckVCOVoltage(unsigned char instance, double *voltage)
{
    Board *board = connected(instance);
    if (!board)
        return 0;
    /* The tuning voltage follows the clock: one volt per GHz set. */
    *voltage = board->clockOutGHz;
    return 1;
}

int APIEnable_DisableFM(unsigned char instance, int status)
{
    Board *board = connected(instance);
    if (!board)
        return 0;
    board->fmEnable = status;
    return 1;
}

int APISetFMFrequency(unsigned char instance, double frequencyMHz)
{
    Board *board = connected(instance);
    if (!board)
        return 0;
    board->fmFrequencyHz = frequencyMHz * 1000000;
    return 1;
}

int APISetFMAmplitdue(unsigned char instance, int amplitude)
{
    Board *board = connected(instance);
    if (!board)
        return 0;
    board->fmAmplitude = amplitude;
    return 1;
}

int APIEnableDisable_Spread_Spectrum(unsigned char instance, int status)
{
    Board *board = connected(instance);
    if (!board)
        return 0;
    board->spreadSpectrumEnable = status;
    return 1;
}

int APISelect_Spread_Spectrum_Frequency(unsigned char instance, int selection)
{
    Board *board = connected(instance);
    if (!board)
        return 0;
    board->spreadSpectrumSelection = selection;
    return 1;
}

double APITempRead(unsigned char instance, int index)
{
    if (!connected(instance))
        return NAN;
    /* 0 is the air temperature, 1 the board's. */
    return index == 0 ? 25.0 : index == 1 ? 40.0 : NAN;
}

double APIMonitor(unsigned char instance, unsigned char statusID, double *data)
{
    Board *board = connected(instance);
    if (!board)
        return 0;
    /* Channels in the order of E_Monitor. */
    switch (statusID)
    {
    case 0: *data = board->referenceSource; break;
    case 1: *data = board->outputDivider; break;
    case 2: *data = board->externalReference; break;
    case 3: *data = round(board->clockOutGHz * 100000); break;
    case 4: *data = board->fmEnable; break;
    case 5: *data = board->fmFrequencyHz; break;
    case 6: *data = board->spreadSpectrumEnable; break;
    case 7: *data = board->spreadSpectrumSelection; break;
    case 8: *data = board->fmAmplitude; break;
    default: *data = NAN; return 0;
    }
    return 1;
}

int APILoadDefaultCalibration(unsigned char instance)
{
    Board *board = connected(instance);
    if (!board)
        return 0;
    loadDefaultCalibration(board);
    return 1;
}

int APISaveFMCalibrationValues(unsigned char instance, double version, const double *data)
{
    Board *board = connected(instance);
    if (!board)
        return 0;
    memcpy(board->calibration, data, sizeof board->calibration);
    return 1;
}

int APIEnableFMFrequencyCalibration(unsigned char instance, double *minMax)
{
    Board *board = connected(instance);
    if (!board)
        return 0;
    memcpy(minMax, board->calibration, sizeof board->calibration);
    return 1;
}

int APIDisableFMFrequencyCalibration(unsigned char instance)
{
    return connected(instance) ? 1 : 0;
}
