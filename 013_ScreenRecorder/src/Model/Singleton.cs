/*
 * Lazily creates one shared T per closed generic type, using a double-checked lock so concurrent
 * first calls construct only one instance.
 */
namespace ScreenRecorder.Model
{
    public class Singleton<T> where T : class, new()
    {
        protected static readonly object Locker = new object();
        private static T _instance;
        public static T Instance
        {
            get
            {
                // The unlocked check skips locking once the instance exists.
                if (null == _instance)
                {
                    lock (Locker)
                    {
                        if (null == _instance)
                        {
                            _instance = new T();
                        }
                    }
                }
                return _instance;
            }
        }
    }
}
