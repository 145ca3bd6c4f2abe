/*
 * Maps each ControllerType value to a Chinese display label; any value without a case falls to the
 * default branch and yields an empty string rather than an exception.
 */
namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    /// <summary>
    /// 控制器类型的扩展类
    /// </summary>
    public static class ControllerTypeExtend
    {
        public static string ToCnString(this ControllerType controllerType)
        {
            switch (controllerType)
            {
                case ControllerType.File:
                    return "文件";
                case ControllerType.Folder:
                    return "文件夹";
                case ControllerType.MD5:
                    return "文件MD5";
                default:
                    return "";
            }
        }
    }
}
