namespace Parser
{
    /// <summary>
    /// Members are distinct powers of two with NONE as zero; give any new member an unused bit.
    /// </summary>
    public enum UpdateType
    {
        /// <summary>
        /// 没有更新
        /// </summary>
        NONE = 0,

        /// <summary>
        /// 检查更新
        /// </summary>
        AP_CHECK = 1,

        /// <summary>
        /// 检查固件
        /// </summary>
        FW_CHECK = 2,

        DR_CHECK = 4,

        AP_ONLY_CHECK = 8
    }
}
