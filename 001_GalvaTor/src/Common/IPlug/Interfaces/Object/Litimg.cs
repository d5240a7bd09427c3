/*
 * Groups an image's width, height, stride and raw byte data together.
 */
namespace GalvaTor.Common.IPlug.Interfaces.Object
{
    public class Litimg
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public byte[] Datas { get; set; }

        public int Stride { get; set; }
    }
}
