// Stand-in for Behavior Designer's shared variables (BehaviorDesigner.Runtime): named values tasks share.
using System;
using System.Globalization;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
        public string Name { get; set; }

        public abstract object GetValue();

        public abstract void SetValue(object value);

        internal static object ConvertValue(object value, Type type)
        {
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, value);
            }
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        protected T mValue;

        public T Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        public override object GetValue()
        {
            return mValue;
        }

        // Takes a T, null (default), or a convertible value such as an int for a SharedFloat or a string literal.
        public override void SetValue(object value)
        {
            mValue = value == null ? default(T) : (T)ConvertValue(value, typeof(T));
        }
    }

    [Serializable]
    public class SharedInt : SharedVariable<int>
    {
    }

    [Serializable]
    public class SharedBool : SharedVariable<bool>
    {
    }
}
