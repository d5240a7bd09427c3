/*
 * Lists pad key presses as distinct single-bit values, with NONE as zero.
 */
namespace CourseTray.HWPad.Entity
{
    public enum KeyPressType
    {
        NONE = 0,
        A = 0x01,
        B = 0x02,
        C = 0x04,
        D = 0x08,
        E = 0x10,
        F = 0x20,
        TRUE = 0x40,
        FALSE = 0x80,
        CANCEL = 0x100,
        OK = 0x200
    }
}
