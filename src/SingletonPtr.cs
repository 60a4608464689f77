/*
 * Plain-class singleton: Instance creates T on first use, and the constructor runs Init, which a
 * subclass overrides to load its data (ConfigData replaces the instance with a fresh one to reload).
 */
public class SingletonPtr<T> where T : SingletonPtr<T>, new()
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }

    protected SingletonPtr()
    {
        Init();
    }

    protected virtual void Init()
    {
    }
}
