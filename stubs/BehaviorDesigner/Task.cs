// Stand-in for Behavior Designer's task classes (BehaviorDesigner.Runtime.Tasks): leaves and composites.
using System;
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus
    {
        Failure,
        Success,
        Running
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskCategoryAttribute : Attribute
    {
        public TaskCategoryAttribute(string category)
        {
        }
    }

    public abstract class Task
    {
        internal bool running;

        public virtual void OnStart()
        {
        }

        public virtual TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }

        // One tick: OnStart when entered, then OnUpdate; a Running task is resumed on the next tick.
        internal virtual TaskStatus Tick()
        {
            if (!running)
            {
                running = true;
                OnStart();
            }
            TaskStatus status = OnUpdate();
            running = status == TaskStatus.Running;
            return status;
        }

        internal virtual void Reset()
        {
            running = false;
        }
    }

    public abstract class Action : Task
    {
    }

    public abstract class Conditional : Task
    {
    }

    public abstract class ParentTask : Task
    {
        internal readonly List<Task> children = new List<Task>();
    }

    // Runs children in order in the same tick; the first child ending with StopStatus ends it with that status.
    public abstract class Composite : ParentTask
    {
        private int current;

        internal abstract TaskStatus StopStatus { get; }

        internal override TaskStatus Tick()
        {
            if (!running)
            {
                running = true;
                current = 0;
                OnStart();
            }
            for (; current < children.Count; current++)
            {
                TaskStatus status = children[current].Tick();
                if (status == TaskStatus.Running)
                {
                    return status;
                }
                if (status == StopStatus)
                {
                    running = false;
                    return status;
                }
            }
            running = false;
            return StopStatus == TaskStatus.Failure ? TaskStatus.Success : TaskStatus.Failure;
        }

        internal override void Reset()
        {
            running = false;
            foreach (Task child in children)
            {
                child.Reset();
            }
        }
    }

    public class Sequence : Composite
    {
        internal override TaskStatus StopStatus
        {
            get { return TaskStatus.Failure; }
        }
    }

    public class Selector : Composite
    {
        internal override TaskStatus StopStatus
        {
            get { return TaskStatus.Success; }
        }
    }
}
