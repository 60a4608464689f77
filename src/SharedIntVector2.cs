using System;
using BehaviorDesigner.Runtime;
using GameFramework;

// A behaviour-tree variable holding a logic vector (WalkTo's MoveDir)
[Serializable]
public class SharedIntVector2 : SharedVariable<IntVector2>
{
}
