/*
 * A state of a character. States are keyed by StateName (the class name) and entered with
 * Character.SetNextState; OnStep runs each lockstep turn, OnUpdate each game frame (display only).
 */
namespace GameFramework
{
    public class CharacterStateBase
    {
        protected Character character;

        public virtual string StateName
        {
            get { return GetType().Name; }
        }

        public virtual void Init(Character character)
        {
            this.character = character;
        }

        public virtual bool OnEnter()
        {
            return true;
        }

        public virtual bool OnExit()
        {
            return true;
        }

        public virtual void OnStep(int lockstepTurnLength)
        {
        }

        public virtual void OnUpdate(int gameFrameRuntime)
        {
        }

        public virtual void BeforeCollision(Character other)
        {
        }

        public virtual void OnCollision(Character other)
        {
        }
    }
}
