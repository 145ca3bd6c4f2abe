using System;
using System.Diagnostics;

namespace com.Dorravo.Leams.Util
{
    public class FileOperation
    {
        public static String GetFileVersion(String fileName)
        {
            try
            {

                FileVersionInfo version = FileVersionInfo.GetVersionInfo(fileName);
                return string.Format("{0}.{1}.{2}.{3}",
                    version.FileMajorPart,
                    version.FileMinorPart,
                    version.FileBuildPart,
                    version.FilePrivatePart

                    );
            }
            catch (Exception ex)
            {
                Output.OutputLog(ex.Message);
                return "";
            }
        }
    }
}
