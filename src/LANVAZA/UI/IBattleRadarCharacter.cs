/*
 * Two-method contract: SetModel takes an int, and Update takes no parameters.
 */
namespace LANVAZA.UI
{
    public interface IBattleRadarCharacter
    {
        void SetModel(int index);
        void Update();
    }
}
