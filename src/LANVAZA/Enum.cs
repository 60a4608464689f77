/*
 * Three buff enums, for effect kind, ending rule and target group. Each uses explicit integers, so
 * stored numbers keep their meaning if members move.
 */
namespace LANVAZA
{
    ///<summary>
    /// buffÂÖ∑‰ΩìÊïàÊûúÁöÑÂÆûÁé∞typeÔºà‰æãÂ¶ÇÊó†Êïå„ÄÅÈöêË∫´ÔºåË¢´Âä®Ëß¶ÂèëÁªßÁª≠ÊäÄËÉΩÁ≠âÔºâ
    ///</summary>
    public enum BuffEffectType
    {
        /// <summary>
        /// Null is 0, the value an unset BuffEffectType field holds.
        /// </summary>
        Null        = 0,
        Invincible  = 1,//Êó†Êïå buffÊ∂àÂ§±ÊâÄÊúâÊéàÂà´ÊäÄËÉΩÈáçÁΩÆ
        Stealth     = 2,  //ÈöêË∫´ buffÊ∂àÂ§±ÊâÄÊúâÊéàÂà´ÊäÄËÉΩÈáçÁΩÆ
        ResetCD     = 3,     //ÊäÄËÉΩÈáçÁΩÆCD    
    }


    ///<summary>
    /// buffÁöÑÁªìÊùüÁ±ªÂûã
    ///</summary>
    public enum BuffEndType
    {
        /// <summary>
        /// Instant is 0, so an unset BuffEndType defaults to it.
        /// </summary>
        Instant = 0,		// ÊâßË°åÊúÄÂêéÁ´ãÂç≥ÈáäÊîæ
        Continue = 1,		// ÊäÄËÉΩÁªìÊùü‰πüÊåÅÁª≠
        TimeOver = 2,		// ÊåÅÁª≠Êó∂Èó¥Âà∞ÈáäÊîæ
        Healing	= 3,		// ÊúâÂÖ≥Ë°ÄÈáèÔºåÂ∞ÜË°ÄÈáèÊïàÊûúÊâßË°åÂÆåÂÜçÈáäÊîæ
    }


    ///<summary>
    /// BuffÈáäÊîæËÄÖ‰∏éÈáäÊîæÂØπË±°ÁöÑÈÄâÊã©ÂÖ≥Á≥ª
    ///</summary>
    public enum BuffWorkOnType
    {
        /// <summary>
        /// Self is 0, so it is the default for an unset BuffWorkOnType.
        /// </summary>
        Self = 0,									//ÈáäÊîæËÄÖ
        SelfFaction	= 1,							// ÈáäÊîæËÄÖÈòµËê•
        OtherFaction = 2,							//ÊïåÊñπÈòµËê•
        AllFaction = 3,								//ÊâÄÊúâÈòµËê•
    }
}
