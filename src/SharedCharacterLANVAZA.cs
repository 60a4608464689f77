using System;
using BehaviorDesigner.Runtime;
using LANVAZA;

// A behaviour-tree variable holding a battle character (WalkTo's MoveToTarget)
[Serializable]
public class SharedCharacterLANVAZA : SharedVariable<CharacterLANVAZA>
{
}
