/*
 * cardsim.c - a stand-in for LorraZo's chip card hardware, for Linux/Mono runs and tests.
 *
 * It stands in for three Windows libraries that LorraZo.ChipCard calls through P/Invoke:
 *   - WINSCARD.DLL (the PC/SC resource manager): SCardEstablishContext, SCardReleaseContext,
 *     SCardListReaders(W), SCardConnect(A), SCardDisconnect;
 *   - mcscm.dll / MCSCM.dll (the memory card driver, "MCard API"): MCardInitialize, MCardShutdown,
 *     MCardConnect, MCardDisconnect, MCardGetAttrib, MCardSetAttrib, MCardReadMemory,
 *     MCardWriteMemory, MCardWaitForCardState;
 *   - kernel32 LoadLibrary(W), which ChipcardBase calls to load MCSCM.dll / MCCHIPDR.dll.
 * Mono reaches it through the dllmap entries of LorraZo.ChipCard.dll.config.
 *
 * The simulated hardware is one reader with one AT24C16 memory card (2048 bytes of EEPROM):
 *   - LORRAZO_CARD_FILE   path of the file that holds the card's memory. The card is in the reader
 *                         while the file exists and removed while it does not (unset: no card).
 *                         Byte n of the file is byte n of the card; bytes beyond the end of a
 *                         shorter file read as 0xFF (blank EEPROM), and the first write fills the
 *                         file up to 2048 bytes.
 *   - LORRAZO_READER_NAME name of the reader (default "LorraZo CardSim Reader 0").
 *   - LORRAZO_NO_READER   set to 1 to simulate a PC without a reader.
 * The variables are read at every call, so a test can insert, remove or swap the card between
 * calls. Every memory access opens the file anew, so the file is the whole card state.
 *
 * Interface as the DllImports in LorraZo.ChipCard/src/Service declare it: status codes are
 * 32-bit (uint), handles pointer-sized, strings of SCardListReaders are UTF-16 (CharSet.Unicode),
 * the reader name of SCardConnect and MCardInitialize is an ANSI char*, LoadLibrary takes UTF-16.
 * Status, state and attribute numbers are those of SmartcardTypes.cs and MCardTypes.cs.
 *
 * Build: stubs/chipcard/build.sh (gcc, gives libcardsim.so).
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

/* Status codes (SmartcardErrorCode). */
#define SCARD_S_SUCCESS              0x00000000u
#define SCARD_E_INVALID_HANDLE       0x80100003u
#define SCARD_E_INVALID_PARAMETER    0x80100004u
#define SCARD_E_NO_MEMORY            0x80100006u
#define SCARD_E_INSUFFICIENT_BUFFER  0x80100008u
#define SCARD_E_UNKNOWN_READER       0x80100009u
#define SCARD_E_TIMEOUT              0x8010000Au
#define SCARD_E_NO_SMARTCARD         0x8010000Cu
#define SCARD_E_INVALID_VALUE        0x80100011u
#define SCARD_F_COMM_ERROR           0x80100013u
#define SCARD_E_NO_READERS_AVAILABLE 0x8010002Eu
#define SCARD_W_REMOVED_CARD         0x80100069u

#define MCARD_S_SUCCESS              SCARD_S_SUCCESS
#define MCARD_E_INVALID_HANDLE       SCARD_E_INVALID_HANDLE
#define MCARD_E_INVALID_PARAMETER    SCARD_E_INVALID_PARAMETER
#define MCARD_E_UNKNOWN_READER       SCARD_E_UNKNOWN_READER
#define MCARD_E_TIMEOUT              SCARD_E_TIMEOUT
#define MCARD_E_UNKNOWN_CARD         0x8010000Du
#define MCARD_E_INVALID_MEMORY_RANGE SCARD_E_INVALID_VALUE
#define MCARD_E_CARD_READ_ERROR      SCARD_F_COMM_ERROR
#define MCARD_W_REMOVED_CARD         SCARD_W_REMOVED_CARD

/* Card state flags (CardState). */
#define STATE_EMPTY   0x00000010u
#define STATE_PRESENT 0x00000020u

/* Protocols (ProtocolOption). */
#define PROTOCOL_T0   0x00000001u

/* MCard API values (MCardTypes.cs). */
#define MCARDTYPE_AT24C16SC 0x05u
#define ATTR_FEATURES       0x0001u
#define ATTR_MEMORY_SIZE    0x0002u
#define ATTR_PAGE_SIZE      0x0003u
#define ATTR_CARD_TYPE      0x0004u
#define FEATURE_READ        0x1u
#define FEATURE_WRITE       0x2u

#define CARD_SIZE   2048
#define PAGE_SIZE   16
#define DLL_VERSION 0x00010000u

#define DEFAULT_READER_NAME "LorraZo CardSim Reader 0"

/* Handles: small tables of slots; a handle is its kind's base plus slot index plus one. */
enum { KIND_SCONTEXT = 1, KIND_SHANDLE = 2, KIND_MCONTEXT = 3, KIND_MHANDLE = 4 };
#define SLOTS 32
#define HANDLE_BASE(kind) ((intptr_t)(kind) << 16)

static int slot_used[5][SLOTS];
static uint32_t mcard_type[SLOTS];          /* card type each MCard handle was connected as */
static uint32_t features = FEATURE_READ | FEATURE_WRITE;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static intptr_t handle_new(int kind)
{
    intptr_t h = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < SLOTS; i++) {
        if (!slot_used[kind][i]) {
            slot_used[kind][i] = 1;
            h = HANDLE_BASE(kind) + i + 1;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return h;
}

/* Slot index of a live handle of the kind, or -1. */
static int handle_slot(int kind, intptr_t h)
{
    intptr_t i = h - HANDLE_BASE(kind) - 1;
    int slot = -1;
    if (i < 0 || i >= SLOTS)
        return -1;
    pthread_mutex_lock(&lock);
    if (slot_used[kind][i])
        slot = (int)i;
    pthread_mutex_unlock(&lock);
    return slot;
}

static int handle_free(int kind, intptr_t h)
{
    int slot = handle_slot(kind, h);
    if (slot < 0)
        return 0;
    pthread_mutex_lock(&lock);
    slot_used[kind][slot] = 0;
    pthread_mutex_unlock(&lock);
    return 1;
}

static const char *reader_name(void)
{
    const char *name = getenv("LORRAZO_READER_NAME");
    return (name && *name) ? name : DEFAULT_READER_NAME;
}

static int reader_present(void)
{
    const char *none = getenv("LORRAZO_NO_READER");
    return !(none && strcmp(none, "1") == 0);
}

static const char *card_file(void)
{
    const char *path = getenv("LORRAZO_CARD_FILE");
    return (path && *path) ? path : NULL;
}

static int card_present(void)
{
    struct stat st;
    const char *path = card_file();
    return path != NULL && stat(path, &st) == 0 && S_ISREG(st.st_mode);
}

/* Reads len bytes from offset; bytes the file does not hold read as 0xFF. */
static uint32_t card_read(int32_t offset, uint8_t *buf, int32_t len)
{
    const char *path = card_file();
    int fd;
    ssize_t got;

    if (path == NULL || (fd = open(path, O_RDONLY)) < 0)
        return MCARD_W_REMOVED_CARD;
    memset(buf, 0xFF, (size_t)len);
    got = pread(fd, buf, (size_t)len, offset);
    close(fd);
    if (got < 0)
        return MCARD_E_CARD_READ_ERROR;
    if (got < len)
        memset(buf + got, 0xFF, (size_t)(len - got));
    return MCARD_S_SUCCESS;
}

/* Writes len bytes at offset, first filling a short file up to the card size with 0xFF. */
static uint32_t card_write(int32_t offset, const uint8_t *buf, int32_t len)
{
    const char *path = card_file();
    struct stat st;
    int fd;
    uint32_t result = MCARD_S_SUCCESS;

    if (path == NULL || stat(path, &st) != 0 || (fd = open(path, O_RDWR)) < 0)
        return MCARD_W_REMOVED_CARD;
    if (st.st_size < CARD_SIZE) {
        uint8_t blank[CARD_SIZE];
        size_t fill = (size_t)(CARD_SIZE - st.st_size);
        memset(blank, 0xFF, fill);
        if (pwrite(fd, blank, fill, st.st_size) != (ssize_t)fill)
            result = MCARD_E_CARD_READ_ERROR;
    }
    if (result == MCARD_S_SUCCESS && pwrite(fd, buf, (size_t)len, offset) != (ssize_t)len)
        result = MCARD_E_CARD_READ_ERROR;
    close(fd);
    return result;
}

static int range_ok(int32_t offset, int32_t len)
{
    return offset >= 0 && len >= 0 && offset <= CARD_SIZE && len <= CARD_SIZE - offset;
}

/* UTF-16 string (as CharSet.Unicode passes it) to a heap copy in ASCII/Latin-1. */
static char *utf16_to_narrow(const uint16_t *s)
{
    size_t n = 0;
    char *out;
    while (s[n])
        n++;
    out = malloc(n + 1);
    if (out == NULL)
        return NULL;
    for (size_t i = 0; i < n; i++)
        out[i] = s[i] < 0x100 ? (char)s[i] : '?';
    out[n] = 0;
    return out;
}

static void sleep_ms(long ms)
{
    struct timespec ts = { ms / 1000, (ms % 1000) * 1000000L };
    nanosleep(&ts, NULL);
}

/* ---------------------------------------------------------------------------------------------
 * WINSCARD.DLL
 * ------------------------------------------------------------------------------------------- */

EXPORT uint32_t SCardEstablishContext(uint32_t scope, void *reserved1, void *reserved2, intptr_t *phContext)
{
    (void)scope; (void)reserved1; (void)reserved2;
    if (phContext == NULL)
        return SCARD_E_INVALID_PARAMETER;
    *phContext = handle_new(KIND_SCONTEXT);
    return *phContext ? SCARD_S_SUCCESS : SCARD_E_NO_MEMORY;
}

EXPORT uint32_t SCardReleaseContext(intptr_t hContext)
{
    return handle_free(KIND_SCONTEXT, hContext) ? SCARD_S_SUCCESS : SCARD_E_INVALID_HANDLE;
}

/*
 * Multi-string of reader names in UTF-16: "name\0\0". The needed length (in characters) comes back
 * through pcchReaders; the names are copied when mszReaders is given and has room for them.
 */
EXPORT uint32_t SCardListReadersW(intptr_t hContext, const uint16_t *mszGroups, uint16_t *mszReaders, int32_t *pcchReaders)
{
    const char *name = reader_name();
    int32_t needed = (int32_t)strlen(name) + 2;

    (void)mszGroups;
    if (handle_slot(KIND_SCONTEXT, hContext) < 0)
        return SCARD_E_INVALID_HANDLE;
    if (pcchReaders == NULL)
        return SCARD_E_INVALID_PARAMETER;
    if (!reader_present())
        return SCARD_E_NO_READERS_AVAILABLE;
    if (mszReaders != NULL) {
        int32_t room = *pcchReaders;
        *pcchReaders = needed;
        if (room < needed)
            return SCARD_E_INSUFFICIENT_BUFFER;
        for (int32_t i = 0; i < needed - 2; i++)
            mszReaders[i] = (unsigned char)name[i];
        mszReaders[needed - 2] = 0;
        mszReaders[needed - 1] = 0;
    }
    *pcchReaders = needed;
    return SCARD_S_SUCCESS;
}

EXPORT uint32_t SCardListReaders(intptr_t hContext, const uint16_t *mszGroups, uint16_t *mszReaders, int32_t *pcchReaders)
{
    return SCardListReadersW(hContext, mszGroups, mszReaders, pcchReaders);
}

/*
 * An unknown name gives SCARD_E_UNKNOWN_READER. A memory card has no ATR protocol, so like a real
 * reader this reports SCARD_E_NO_SMARTCARD when no card is in; with a card it connects with T=0.
 */
EXPORT uint32_t SCardConnectA(intptr_t hContext, const char *szReader, uint32_t dwShareMode, uint32_t dwPreferredProtocols,
                              intptr_t *phCard, uint32_t *pdwActiveProtocol)
{
    (void)dwShareMode; (void)dwPreferredProtocols;
    if (handle_slot(KIND_SCONTEXT, hContext) < 0)
        return SCARD_E_INVALID_HANDLE;
    if (szReader == NULL || phCard == NULL || pdwActiveProtocol == NULL)
        return SCARD_E_INVALID_PARAMETER;
    if (!reader_present() || strcmp(szReader, reader_name()) != 0)
        return SCARD_E_UNKNOWN_READER;
    if (!card_present())
        return SCARD_E_NO_SMARTCARD;
    *phCard = handle_new(KIND_SHANDLE);
    if (*phCard == 0)
        return SCARD_E_NO_MEMORY;
    *pdwActiveProtocol = PROTOCOL_T0;
    return SCARD_S_SUCCESS;
}

EXPORT uint32_t SCardConnect(intptr_t hContext, const char *szReader, uint32_t dwShareMode, uint32_t dwPreferredProtocols,
                             intptr_t *phCard, uint32_t *pdwActiveProtocol)
{
    return SCardConnectA(hContext, szReader, dwShareMode, dwPreferredProtocols, phCard, pdwActiveProtocol);
}

EXPORT uint32_t SCardDisconnect(intptr_t hCard, uint32_t dwDisposition)
{
    (void)dwDisposition;
    return handle_free(KIND_SHANDLE, hCard) ? SCARD_S_SUCCESS : SCARD_E_INVALID_HANDLE;
}

EXPORT uint32_t SCardDisconnectW(intptr_t hCard, uint32_t dwDisposition)
{
    return SCardDisconnect(hCard, dwDisposition);
}

/* ---------------------------------------------------------------------------------------------
 * mcscm.dll (MCard API)
 * ------------------------------------------------------------------------------------------- */

EXPORT uint32_t MCardInitialize(intptr_t hScardContext, const char *szReaderName, intptr_t *phMCardContext, uint32_t *pdwDllVersion)
{
    if (handle_slot(KIND_SCONTEXT, hScardContext) < 0)
        return MCARD_E_INVALID_HANDLE;
    if (szReaderName == NULL || phMCardContext == NULL)
        return MCARD_E_INVALID_PARAMETER;
    if (!reader_present() || strcmp(szReaderName, reader_name()) != 0)
        return MCARD_E_UNKNOWN_READER;
    *phMCardContext = handle_new(KIND_MCONTEXT);
    if (*phMCardContext == 0)
        return MCARD_E_INVALID_PARAMETER;
    if (pdwDllVersion != NULL)
        *pdwDllVersion = DLL_VERSION;
    return MCARD_S_SUCCESS;
}

EXPORT uint32_t MCardShutdown(intptr_t hMCardContext)
{
    return handle_free(KIND_MCONTEXT, hMCardContext) ? MCARD_S_SUCCESS : MCARD_E_INVALID_HANDLE;
}

/* Only the AT24C16 is simulated; a missing card gives MCARD_W_REMOVED_CARD. */
EXPORT uint32_t MCardConnect(intptr_t hMCardContext, uint32_t dwConnectMode, uint32_t byCardType, intptr_t *phMCard)
{
    int slot;
    (void)dwConnectMode;
    if (handle_slot(KIND_MCONTEXT, hMCardContext) < 0)
        return MCARD_E_INVALID_HANDLE;
    if (phMCard == NULL)
        return MCARD_E_INVALID_PARAMETER;
    if (!card_present())
        return MCARD_W_REMOVED_CARD;
    if (byCardType != MCARDTYPE_AT24C16SC)
        return MCARD_E_UNKNOWN_CARD;
    *phMCard = handle_new(KIND_MHANDLE);
    if (*phMCard == 0)
        return MCARD_E_INVALID_PARAMETER;
    slot = handle_slot(KIND_MHANDLE, *phMCard);
    mcard_type[slot] = byCardType;
    return MCARD_S_SUCCESS;
}

EXPORT uint32_t MCardDisconnect(intptr_t hMCard, uint32_t dwDisposition)
{
    (void)dwDisposition;
    return handle_free(KIND_MHANDLE, hMCard) ? MCARD_S_SUCCESS : MCARD_E_INVALID_HANDLE;
}

/*
 * Each attribute is a 4-byte little-endian number. When *pcbAttrLen is smaller than that (the
 * caller in ChipcardBase passes 0), only the length is reported and the call still succeeds, so a
 * Features query works as a presence check of the card.
 */
EXPORT uint32_t MCardGetAttrib(intptr_t hMCard, uint32_t dwAttribId, uint8_t *pbAttr, uint32_t *pcbAttrLen)
{
    int slot = handle_slot(KIND_MHANDLE, hMCard);
    uint32_t value;

    if (slot < 0)
        return MCARD_E_INVALID_HANDLE;
    if (pcbAttrLen == NULL)
        return MCARD_E_INVALID_PARAMETER;
    if (!card_present())
        return MCARD_W_REMOVED_CARD;
    switch (dwAttribId) {
    case ATTR_FEATURES:    value = features; break;
    case ATTR_MEMORY_SIZE: value = CARD_SIZE; break;
    case ATTR_PAGE_SIZE:   value = PAGE_SIZE; break;
    case ATTR_CARD_TYPE:   value = mcard_type[slot]; break;
    default:               return MCARD_E_INVALID_PARAMETER;
    }
    if (pbAttr != NULL && *pcbAttrLen >= 4) {
        pbAttr[0] = (uint8_t)value;
        pbAttr[1] = (uint8_t)(value >> 8);
        pbAttr[2] = (uint8_t)(value >> 16);
        pbAttr[3] = (uint8_t)(value >> 24);
    }
    *pcbAttrLen = 4;
    return MCARD_S_SUCCESS;
}

/* Only Features can be set (4 bytes); clearing FEATURE_WRITE makes the card read-only. */
EXPORT uint32_t MCardSetAttrib(intptr_t hMCard, uint32_t dwAttribId, const uint8_t *pbAttr, uint32_t cbAttrLen)
{
    if (handle_slot(KIND_MHANDLE, hMCard) < 0)
        return MCARD_E_INVALID_HANDLE;
    if (!card_present())
        return MCARD_W_REMOVED_CARD;
    if (dwAttribId != ATTR_FEATURES || pbAttr == NULL || cbAttrLen != 4)
        return MCARD_E_INVALID_PARAMETER;
    features = (uint32_t)pbAttr[0] | ((uint32_t)pbAttr[1] << 8) | ((uint32_t)pbAttr[2] << 16) | ((uint32_t)pbAttr[3] << 24);
    return MCARD_S_SUCCESS;
}

/* Zone 0 is the 2048-byte user memory; *pdwLength bytes are read from dwOffset. */
EXPORT uint32_t MCardReadMemory(intptr_t hMCard, uint8_t bMemZone, int32_t dwOffset, uint8_t *pbReadBuffer, int32_t *pdwLength)
{
    if (handle_slot(KIND_MHANDLE, hMCard) < 0)
        return MCARD_E_INVALID_HANDLE;
    if (pbReadBuffer == NULL || pdwLength == NULL || bMemZone != 0)
        return MCARD_E_INVALID_PARAMETER;
    if (!range_ok(dwOffset, *pdwLength))
        return MCARD_E_INVALID_MEMORY_RANGE;
    return card_read(dwOffset, pbReadBuffer, *pdwLength);
}

EXPORT uint32_t MCardWriteMemory(intptr_t hMCard, uint8_t bMemZone, int32_t dwOffset, const uint8_t *pbWriteBuffer, int32_t *pdwLength)
{
    if (handle_slot(KIND_MHANDLE, hMCard) < 0)
        return MCARD_E_INVALID_HANDLE;
    if (pbWriteBuffer == NULL || pdwLength == NULL || bMemZone != 0)
        return MCARD_E_INVALID_PARAMETER;
    if (!range_ok(dwOffset, *pdwLength))
        return MCARD_E_INVALID_MEMORY_RANGE;
    if (!card_present())
        return MCARD_W_REMOVED_CARD;
    if (!(features & FEATURE_WRITE))
        return MCARD_E_INVALID_PARAMETER;
    return card_write(dwOffset, pbWriteBuffer, *pdwLength);
}

/*
 * Waits until the card state has a flag of dwExpectedCardState (PRESENT or EMPTY) or the timeout
 * (ms) passes, polling every 10 ms. The state seen last always comes back in pdwActualCardState.
 */
EXPORT uint32_t MCardWaitForCardState(intptr_t hMCardContext, uint32_t dwExpectedCardState, uint32_t *pdwActualCardState, uint32_t dwTimeOut)
{
    long waited = 0;
    uint32_t state;

    if (handle_slot(KIND_MCONTEXT, hMCardContext) < 0)
        return MCARD_E_INVALID_HANDLE;
    if (pdwActualCardState == NULL)
        return MCARD_E_INVALID_PARAMETER;
    for (;;) {
        state = card_present() ? STATE_PRESENT : STATE_EMPTY;
        *pdwActualCardState = state;
        if (state & dwExpectedCardState)
            return MCARD_S_SUCCESS;
        if (waited >= (long)dwTimeOut)
            return MCARD_E_TIMEOUT;
        sleep_ms(10);
        waited += 10;
    }
}

/* ---------------------------------------------------------------------------------------------
 * kernel32.dll
 * ------------------------------------------------------------------------------------------- */

/*
 * "Loads" the memory card driver: any path whose file name is MCSCM.dll or MCCHIPDR.dll (any case,
 * after a '\' or '/') gives a non-zero module handle, because this library already is that driver.
 * Anything else fails with ENOENT, which Marshal.GetLastWin32Error reports under Mono.
 */
EXPORT void *LoadLibraryW(const uint16_t *lpFileName)
{
    char *path;
    const char *base;
    void *module = NULL;

    if (lpFileName == NULL) {
        errno = EINVAL;
        return NULL;
    }
    path = utf16_to_narrow(lpFileName);
    if (path == NULL) {
        errno = ENOMEM;
        return NULL;
    }
    base = path;
    for (const char *p = path; *p; p++)
        if (*p == '\\' || *p == '/')
            base = p + 1;
    if (strcasecmp(base, "MCSCM.dll") == 0 || strcasecmp(base, "MCCHIPDR.dll") == 0)
        module = (void *)&features;
    else
        errno = ENOENT;
    free(path);
    return module;
}

EXPORT void *LoadLibrary(const uint16_t *lpFileName)
{
    return LoadLibraryW(lpFileName);
}
