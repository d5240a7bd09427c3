/*
 * Carries one integer, AnswerNum, and has no behavior.
 */
using GalvaTor.Common.IPlug.Enums;
using GalvaTor.Common.IPlug.Events;
namespace GalvaTor.Common.Entitys
{
    public class GalvaTorData
    {
        public int AnswerNum { get; set; }
    }
}
