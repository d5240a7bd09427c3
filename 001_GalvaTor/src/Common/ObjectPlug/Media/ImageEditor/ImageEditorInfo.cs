/*
 * Describes the picture object type: a fixed id, a name and a category, the file patterns it
 * accepts (png, jpg, jpeg, gif and ico), and ImageEditorControlImp as the type created for it.
 */
using System;
using System.Collections.Generic;
using GalvaTor.Common.IPlug.Bases;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.ObjectPlug.Media.Base;

namespace GalvaTor.Common.ObjectPlug.Media.ImageEditor
{
    public class ImageEditorInfo : MediaBaseInfo
    {
        public ImageEditorInfo() : base()
        {
            m_Guid = "0D62E6A2-5254-4872-90A7-C832A47E1AFF";
            m_Name = "图片";
            m_Category = "图片";
            m_Extension = new List<string>() { "*.png", "*.jpg", "*.jpeg", "*.gif", "*.ico" };
        }

        public override Type TargetType => typeof(ImageEditorControlImp);
    }
}
