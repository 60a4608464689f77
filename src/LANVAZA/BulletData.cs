/*
 * Per-bullet data: flight geometry, the assets for the projectile and its explosion, the shooter
 * and optional homing target, and the hurt parameters and buff ids applied on hit. Callers fill
 * startPosition and a heading in direction, then call InitConfig, InitAssets and InitAttribute.
 * BulletStateMove reads these fields each lockstep turn.
 */
using GameFramework;
using System.Collections.Generic;

namespace LANVAZA {
    public class BulletData : CharacterDataLANVAZA
    {
        public IntVector2 direction;

        public IntVector2 startPosition;

        public IntVector2 endPosition;

        public int moveSpeed;

        public string asset;

        public string boomAsset;

        public string boomSoundAsset;

        public CharacterLANVAZA from;

        public CharacterLANVAZA target;

        public List<int> hitBuffIds;

        public BattleHurtParam battleHurtParam;

        public long sqrScaleDistance;

        public BulletData(CharacterLANVAZA character) : base(character)
        {
            this.hitBuffIds = new List<int>();
        }

        /// <summary>
        /// Requires startPosition and a heading in direction beforehand. direction is first given
        /// length moveDistance to compute endPosition and the squared range, then reused as the
        /// velocity with length moveSpeed. For example, start (0,0) heading right with distance
        /// 3000 gives endPosition (3000,0).
        /// </summary>
        public void InitConfig(int radius, int moveSpeed, int moveDistance)
        {
            base.radius = radius;
            this.moveSpeed = moveSpeed;
            this.direction.Set((long)moveDistance);
            this.endPosition = this.startPosition + this.direction;
            this.sqrScaleDistance = IntVector2.SqrScaleDistance(this.startPosition, this.endPosition);
            this.direction.Set((long)moveSpeed);
        }

        public void InitAssets(string asset, string boomAsset, string boomSoundAsset)
        {
            this.asset = asset;
            this.boomAsset = boomAsset;
            this.boomSoundAsset = boomSoundAsset;
        }

        public void InitAttribute(CharacterLANVAZA from, CharacterLANVAZA target, BattleAttribute attribute, BattleHurtParam battleHurtParam)
        {
            this.from = from;
            this.target = target;
            this.attribute = attribute;
            this.battleHurtParam = battleHurtParam;
        }
    }
}
