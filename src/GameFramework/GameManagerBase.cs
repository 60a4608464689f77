/*
 * Two generic bases give manager classes the IGameManager members: one derives from Singleton<T>,
 * the other is a plain class, and in both T is the concrete manager itself. Each exposes a
 * read-only Initialized flag backed by a field, plus hooks for the start of a state entry, the end
 * of a state exit and a memory warning. The hooks are all empty by default, so a manager overrides
 * only the ones it needs.
 */
namespace GameFramework
{
    /// <summary>
    /// 管理基类Mono泛型化
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class GameManagerBase<T> : Singleton<T>, IGameManager where T : GameManagerBase<T>
    {
        // 管理初始化状态
        protected bool initialized = false;
        /// <summary>
        /// 基类Mono , 泛型 , 单体类 子类为集成进来的泛型也是其单体类型
        /// </summary>
        protected GameManagerBase()
        { 
        }
        // 实现接口 - 管理初始化状态
        public bool Initialized
        {
            // Reads the protected field, which a subclass sets itself; JSONDataManager sets it
            // only after all of its tables have been loaded.
            get { return initialized; }
        }
        // 实现接口 - 进入状态通知
        public virtual void OnBeginStateEnter(string currStateName, string nextStateName)
        {
        }
        // 实现接口 - 退出状态通知
        public virtual void OnEndStateExit(string currStateName, string nextStateName)
        {
        }
        // 实现接口 - 内存警告通知
        public virtual void OnMemoryWarning(float currMem, float devMem, float perc)
        {
        }
    }
    /// <summary>
    /// 管理基类普通类泛型化
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class GameManagerClassBase<T> : IGameManager
        where T : GameManagerClassBase<T>
    {
        // 管理初始化状态
        protected bool initialized = false;
        /// <summary>
        /// 基类 , 泛型 , 单体类 子类为集成进来的泛型也是其单体类型
        /// </summary>
        protected GameManagerClassBase()
        { 
        }
        // 实现接口 - 管理初始化状态
        public bool Initialized
        {
            get { return initialized; }
        }
        // 实现接口 - 进入状态通知
        public virtual void OnBeginStateEnter(string currStateName, string nextStateName)
        {
        }
        // 实现接口 - 退出状态通知
        public virtual void OnEndStateExit(string currStateName, string nextStateName)
        {
        }
        // 实现接口 - 内存警告通知
        public virtual void OnMemoryWarning(float currMem, float devMem, float perc)
        {
        }
    }
}
