/*
 * Read-only descriptor with identity (Guid, Type, Index, Name), two image paths, active and
 * enabled flags, extensions, category, an optional version and a target Type.
 */
using System;
using System.Collections.Generic;

namespace GalvaTor.Common.IPlug.Interfaces
{
    public interface IInfo
    {
        string Guid { get; }

        int Type { get; }

        int Index { get; }

        string Name { get; }

        string ImagePath { get; }

        string ClickImagePath { get; }

        bool IsActive { get; }

        bool IsEnable { get; }

        List<string> Extension { get; }

        string Category { get; }

        int? Version { get; }

        Type TargetType { get; }
    }
}
