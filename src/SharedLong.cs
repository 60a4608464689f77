/*
 * Behavior Designer shared variable holding a long, with implicit conversion from long.
 */
using System;
using BehaviorDesigner.Runtime;

//可序列化属性是必须要加的~！！
[Serializable]
public class SharedLong : SharedVariable<long>
{
    public static implicit operator SharedLong(long value) { return new SharedLong { mValue = value }; }
}
