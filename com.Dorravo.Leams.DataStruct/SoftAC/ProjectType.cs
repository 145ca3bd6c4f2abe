namespace com.Dorravo.Leams.DataStruct.SoftAC
{
    /// <summary>
    /// 项目类型
    /// </summary>
    public enum ProjectType
    {
        /// <summary>
        /// 教学
        /// </summary>
        TEACH = 0,
        /// <summary>
        /// 研究
        /// </summary>
        SEARCH = 1,
        /// <summary>
        /// 其他
        /// </summary>
        OTHER=2
    }

}
