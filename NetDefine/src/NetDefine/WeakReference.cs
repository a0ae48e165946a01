namespace NetDefine
{
    /// <summary>
    /// A typed weak reference to a loaded picture, so a bound image can be collected.
    /// </summary>
    public class WeakReference<T> where T : class
    {
        readonly System.WeakReference reference;

        public WeakReference(T target)
        {
            reference = new System.WeakReference(target);
        }

        public T Target
        {
            get { return reference.Target as T; }
            set { reference.Target = value; }
        }

        public bool IsAlive
        {
            get { return reference.IsAlive; }
        }
    }
}
