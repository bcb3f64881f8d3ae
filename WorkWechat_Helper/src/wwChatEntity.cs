/*
 * Holds the settings used to call the WeChat Work API. It has two endpoint URLs and the
 * corporation id and secret, all with defaults, plus a callback URL, agent id, state and system
 * flag, which stay null until set. Each value is a private field behind a plain get/set property
 * with no checks, so any default can be replaced.
 */
namespace WorkWechat_Helper
{
    public class wwChatEntity
    {
        /// <summary>
        /// Default token endpoint; assigning GetTokenUrl overwrites it, and nothing restores the
        /// default afterwards.
        /// </summary>
        private string _GetTokenUrl = "https://qyapi.weixin.qq.com/cgi-bin/gettoken";
        /// <summary>
        /// 企业标识
        /// </summary>
        private string _Copid = "YOUR_CORP_ID";

        private string _CorpSecret = "YOUR_CORP_SECRET";

        /// <summary>
        /// Default user-info endpoint, replaceable through GetUserInfoUrl in the same way as the
        /// token URL.
        /// </summary>
        private string _GetUserInfoUrl = "https://qyapi.weixin.qq.com/cgi-bin/user/getuserinfo";
        /// <summary>
        /// 授权成功回调URL
        /// </summary>
        private string _RedictUrl;
        /// <summary>
        /// 应用ID
        /// </summary>
        private string _AgentID;
        /// <summary>
        /// 防止CSRF攻击
        /// </summary>
        private string _State;
        /// <summary>
        /// 商户系统
        /// </summary>
        private string _SysFlag;
        /// <summary>
        /// 商户系统
        /// </summary>
        public string SysFlag
        {
            get { return _SysFlag; }
            set { _SysFlag = value; }
        }

        /// <summary>
        /// 防止CSRF攻击
        /// </summary>
        public string State
        {
            get { return _State; }
            // The value is stored as given, null or empty included, with no length or format
            // check.
            set { _State = value; }
        }
        /// <summary>
        /// 获取用户信息Url
        /// </summary>
        public string GetUserInfoUrl
        {
            get { return _GetUserInfoUrl; }
            set { _GetUserInfoUrl = value; }
        }
        /// <summary>
        /// 企业秘钥
        /// </summary>
        public string CorpSecret
        {
            get { return _CorpSecret; }
            set { _CorpSecret = value; }
        }
        /// <summary>
        /// 企业标识
        /// </summary>
        public string Copid
        {
            get { return _Copid; }
            set { _Copid = value; }
        }

        /// <summary>
        /// 应用ID
        /// </summary>
        public string AgentID
        {
            get { return _AgentID; }
            set { _AgentID = value; }
        }
        /// <summary>
        /// 获取TokenUrl
        /// </summary>
        public string GetTokenUrl
        {
            get { return _GetTokenUrl; }
            set { _GetTokenUrl = value; }
        }
        /// <summary>
        /// 授权成功回调URL
        /// </summary>
        public string RedictUrl
        {
            get { return _RedictUrl; }
            // Any string is kept, including null or one that is not a well-formed URL.
            set { _RedictUrl = value; }
        }
    }
}
