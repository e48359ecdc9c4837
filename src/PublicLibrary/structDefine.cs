/*
 * Numbered enum codes for the MSS version kind and the PIC picture category.
 */
namespace smokeRpt
{
    public enum MSS_TYPE
    {
        VERSION_FCU = 0,
        VERSION_AC_CARRIER = 1,
    }
    public enum PIC_TYPE
    {
        CTL_PIC = 0,
        APPEARANCE_PIC = 1,
        DIMENSIONS_PIC = 2,
        WIRING_PIC = 3,
        STAITC_PIC = 4,
    }
}
