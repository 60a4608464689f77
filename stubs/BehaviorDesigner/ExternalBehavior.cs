// Stand-in for Behavior Designer's tree assets (ExternalBehavior, ExternalBehaviorTree): a ScriptableObject
// whose `.asset` JSON names the tree's variables and its tasks plainly (see TaskData / VariableData).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class ExternalBehavior : ScriptableObject
    {
        // {"name": "IsFire", "type": "SharedBool", "value": "true"}; type is a SharedVariable class name, value optional.
        [Serializable]
        public class VariableData
        {
            public string name;
            public string type;
            public string value;
        }

        // {"task": "Sequence", "fields": [FieldData...], "children": [TaskData...]}; task is a Task class name.
        [Serializable]
        public class TaskData
        {
            public string task;
            public List<FieldData> fields;
            public List<TaskData> children;
        }

        // {"name": "successProbability", "value": "50"}; a value "{IsFire}" binds the tree variable IsFire.
        [Serializable]
        public class FieldData
        {
            public string name;
            public string value;
        }

        public List<VariableData> variables;
        public TaskData root;
    }

    public class ExternalBehaviorTree : ExternalBehavior
    {
    }
}
