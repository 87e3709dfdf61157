using System.Collections.Generic;
using System.IO;
using InterfaceHelper;

namespace DataShared
{
    public static class ConverterData
    {
        /// <summary>
        /// Reads ConverterRef.txt beside the assembly: each line "File.xml=SheetA,SheetB" names a
        /// spreadsheet file and the sheets written into its .json sibling.
        /// </summary>
        public static Dictionary<string, List<string>> GetRefDic()
        {
            var dic = new Dictionary<string, List<string>>();
            string path = Path.Combine(Path.GetDirectoryName(typeof(ConverterData).Assembly.Location), "ConverterRef.txt");
            foreach (string line in File.ReadAllLines(path))
            {
                int idx = line.IndexOf('=');
                if (idx > 0)
                    dic[line.Substring(0, idx).Trim()] = line.Substring(idx + 1).convertStList();
            }
            return dic;
        }
    }
}
