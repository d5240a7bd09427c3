using System;

namespace GalvaTor.RandomSelection.Entity
{
    /// <summary>
    /// What can be picked (a student or a group), known by its id.
    /// </summary>
    [Serializable]
    public abstract class DataBase
    {
        public virtual string GetId()
        {
            return null;
        }
    }
}
