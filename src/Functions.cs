using System;
using System.IO;
using System.Reflection;

namespace COMMUNITY_Controls
{
    public static class Functions
    {
        public static string ScrubInvalidCharactersFromString(string sValueIn)
        {
            string sTemp = sValueIn;

            sTemp = sTemp.Replace("\\", "_").Replace("/", "_").Replace(":", "_").Replace("*", "_").Replace("?", "_").Replace("\"", "_").Replace("<", "_").Replace(">", "_").Replace("|", "_");
            return sTemp.Replace("'", "_");
        }

        public static string ConvertUriToLocal(string uripath)
        {
            string retVal = uripath;

            // The test ignores case; any other input, such as a plain local path, is returned
            // unchanged.
            if (uripath.ToUpper().IndexOf("PACK://SITEOFORIGIN", 0) != -1)
            {
                // get direcotory of executing program
                string hold = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                string hold2 = hold.ToUpper();
                int idx = hold2.IndexOf("\\THEMES\\", 0);
                // The URI is rewritten only when the assembly directory contains a Themes folder
                // after its first character; the directory is cut back to just before that folder.
                if (idx > 0)
                {
                    hold = hold.Left(idx);
                    hold2 = uripath.ToUpper();

                    // get /themes/ 
                    idx = hold2.IndexOf("/THEMES/", 0);

                    // if not found then get 
                    if (idx == -1)
                    {
                        // get /images
                        idx = hold2.IndexOf("/IMAGES", 0);
                        if (idx == -1)
                        {
                            // get /videos
                            idx = hold2.IndexOf("/VIDEOS", 0);

                        }
                    }

                    if (idx > 0)
                    {
                        // Example: directory C:\App\Themes\Bin becomes C:\App, and the URI tail
                        // /Themes/A/x.png is appended, giving C:\App\Themes\A\x.png.
                        string hold21 = uripath.Right(hold2.Length - idx);

                        retVal = hold + hold21;
                        retVal = retVal.Replace("/", "\\");
                    }
                }

            }
            return retVal;
        }
    }
}
