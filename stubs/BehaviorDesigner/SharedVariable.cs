// Stand-in for the shared variables of BehaviorDesigner.Runtime (Behavior Designer, a behaviour-tree runtime): a named
// value that the tasks of one tree share (a task field whose variable has a Name is bound to the tree's variable of
// that name when the tree loads). Written for this project.
namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
        string name;

        public string Name { get { return name; } set { name = value; } }
        public abstract object GetValue();
        public abstract void SetValue(object value);
        internal object ShallowCopy() { return MemberwiseClone(); }
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        protected T mValue;

        public T Value { get { return mValue; } set { mValue = value; } }
        public override object GetValue() { return mValue; }
        public override void SetValue(object value) { mValue = value == null ? default(T) : (T)value; }
        public override string ToString() { return mValue == null ? "null" : mValue.ToString(); }
    }

    public class SharedString : SharedVariable<string>
    {
        public static implicit operator SharedString(string value) { return new SharedString { Value = value }; }
    }
}
