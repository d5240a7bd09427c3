/*
 * Holds a background's type, colour and image path, and makes independent copies of it so that a
 * copy can be changed while the original keeps its values.
 */
using GalvaTor.Common.IPlug.Enums;
using System;
using System.Windows;
using System.Windows.Media;

namespace GalvaTor.Common.IPlug.Entitys
{
    /// <summary>
    /// 背景实体
    /// </summary>
    public class BackgroundEntity
    { 
        public BackgroundType Type { get; set; }

        public System.Windows.Media.Color Color { get; set; }

        public String ImagePath { get; set; }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public BackgroundEntity Clone()
        {
            // The copy shares no mutable state: Color is a struct, the type is an enum and strings
            // are immutable.
            return new BackgroundEntity()
            {
                Color = this.Color,
                ImagePath = this.ImagePath,
                Type = this.Type
            };
        }
    }

}
