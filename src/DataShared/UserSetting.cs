using System.Collections.Generic;

namespace DataShared
{
    public class UserSetting
    {
        /// <summary>
        /// Setting key → control tag → value text.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> UserInfo { get; } = new Dictionary<string, Dictionary<string, string>>();
    }
}
