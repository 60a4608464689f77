/*
 * A plain buff that additionally stores a list of buff config ids.
 */
namespace LANVAZA
{
    public class BuffInfo21 : BuffInfoLANVAZA
    {
        public int[] buffInfoIds;

        public BuffInfo21(lanvaza_buff buffConfig, int[] buffInfoIds) : base(buffConfig)
        {
            this.buffInfoIds = buffInfoIds;
        }
    }
}
