using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalvaTor.Common.IPlug.Interfaces;
using GalvaTor.Common.IPlug.Interfaces.Object;
using GalvaTor.Common.Utils.Exception;
using Newtonsoft.Json;

namespace GalvaTor.Common.IPlug.Utils
{
    /// <summary>
    /// Turns objects and pages into JSON and back (an object is stored with its type, see
    /// ObjectSerialize and PageSerialize), clones objects that way, and finds objects by point and
    /// range.
    /// </summary>
    public static class PlugFactory
    {
        private static readonly JsonSerializerSettings m_Settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static string ConvertIObjectToJson(IObject obj)
        {
            try
            {
                return JsonConvert.SerializeObject(new ObjectSerialize
                {
                    ObjectType = obj.GetType(),
                    ObjectJson = JsonConvert.SerializeObject(obj, m_Settings)
                });
            }
            catch (System.Exception ex)
            {
                throw new BoardException(ExceptionDefine.ConvertIObjectToJsonEx.Key, ex);
            }
        }

        /// <summary>
        /// Creates the stored type and fills its info (colours, points, position) from the JSON.
        /// </summary>
        public static IObject ConvertJsonToIObject(string json)
        {
            try
            {
                var serialize = JsonConvert.DeserializeObject<ObjectSerialize>(json);
                var obj = (IObject)Activator.CreateInstance(serialize.ObjectType);
                JsonConvert.PopulateObject(serialize.ObjectJson, obj, m_Settings);
                return obj;
            }
            catch (System.Exception ex)
            {
                throw new BoardException(ExceptionDefine.ConvertJsonToIObjectEx.Key, ex);
            }
        }

        public static string ConvertIPageToJson(IPage page)
        {
            try
            {
                return JsonConvert.SerializeObject(new PageSerialize
                {
                    PageType = page.GetType(),
                    PageJson = JsonConvert.SerializeObject(page, m_Settings),
                    ObjectSerializeList = page.ObjectList.Select(ConvertIObjectToJson).ToList()
                });
            }
            catch (System.Exception ex)
            {
                throw new BoardException(ExceptionDefine.ConvertIPageToJsonEx.Key, ex);
            }
        }

        /// <summary>
        /// A new object of the same type with the same info.
        /// </summary>
        public static T CloneObject<T>(T obj) where T : IObject
        {
            try
            {
                return (T)ConvertJsonToIObject(ConvertIObjectToJson(obj));
            }
            catch (System.Exception ex)
            {
                throw new BoardException(ExceptionDefine.CloneIObjectEx.Key, ex);
            }
        }

        /// <summary>
        /// Every object within range of point.
        /// </summary>
        public static List<IObject> GetObjectsByPoint(List<IObject> objects, Point point, int range)
        {
            return objects.Where(o => o.IsHit(point, range)).ToList();
        }

        /// <summary>
        /// Every object whose bounds meet rect.
        /// </summary>
        public static List<IObject> GetObjectsOverlapByRange(List<IObject> objects, Rect rect)
        {
            return objects.Where(o => o.GetBounds().IntersectsWith(rect)).ToList();
        }

        /// <summary>
        /// The selectable object within range of point that lies on top (highest ZIndex, the later
        /// of equals); null when none.
        /// </summary>
        public static IObject GetTopObjectByPoint(List<IObject> objects, Point point, int range)
        {
            IObject top = null;
            foreach (var obj in objects)
            {
                if (obj.Draggable.CanSelected && obj.IsHit(point, range)
                    && (top == null || obj.Editable.ZIndex >= top.Editable.ZIndex))
                {
                    top = obj;
                }
            }
            return top;
        }

        /// <summary>
        /// The union of the objects' bounds; Rect.Empty for none.
        /// </summary>
        public static Rect GetBounds(IEnumerable<IObject> objects)
        {
            var bounds = Rect.Empty;
            foreach (var obj in objects)
            {
                bounds.Union(obj.GetBounds());
            }
            return bounds;
        }
    }
}
